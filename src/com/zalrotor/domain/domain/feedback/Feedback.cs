/*
 * Sends a free-text player message to the server through LoginDataSource, using a single shared
 * controller.
 */
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.profiles;
using com.zalrotor.domain.remoting;
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.zalrotor.domain.domain.feedback
{
    public class Feedback : RequestDto
    {
        private readonly string message;

        public Feedback(string message = null)
        {
            this.message = message;
        }

        public override void WriteExternal(IDataOutput output)
        {
            // The message is the only field written, and it is null when none was given.
            output.Write(message);
        }
    }

    public class FeedbackController
    {
        public static readonly FeedbackController ME = new FeedbackController();

        private FeedbackController()
        {
        }

        public void deliver(string msg)
        {
            LoginDataSource.ME.send(new Feedback(msg));
        }
    }
}
