/*
 * Turns an error or crash report into a UserDump request and sends it through LoginDataSource. The
 * report carries the log buffer, stack, name, message and fatal flag, plus player stats and a
 * platform tag added when it is written.
 */
using com.zalrotor.airong.utils.services;
using com.zalrotor.domain.remoting;
using com.zalrotor.domain.domain.remoting;
using System.Text;
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.profiles;
using ucss.amf;

namespace com.zalrotor.domain.domain.dumper
{
    public class DefaultDumper : Dumper
    {
        public void dump(string name, string message, string stack, bool fatal, StringBuilder buffer)
        {
            LoginDataSource.ME.send(new UserDump(name, message, stack, fatal, buffer));
        }
    }

    public class UserDump : RequestDto
    {
        public readonly string     buffer;
        public readonly string     stack;
        public readonly string     name;
        public readonly string     message;
        public readonly bool       fatal;

        public override string ToString() => "UserDump[" + name + "]";

        public UserDump(string name = null, string message = null, string stack = null, bool fatal = false, StringBuilder buffer = null)
        {
            this.name = name;
            this.message = message;
            this.stack = stack;
            this.fatal = fatal;
            // The buffer is copied to a string here, so later appends do not change the report,
            // and a null buffer becomes an empty string.
            this.buffer = buffer?.ToString() ?? "";
        }
        
        /// <summary>
        /// The order of these writes is the message layout, so reordering them changes what each
        /// position holds.
        /// </summary>
        public override void WriteExternal(IDataOutput output)
        {
            output.Write(buffer);
            output.Write(stack);

            output.WriteInt(0);

            output.Write(name);
            output.Write(message);
            // A new PreLoadPlayerStats object is created when the request is written, not when the
            // dump is made.
            output.Write(new PreLoadPlayerStats());
            output.WriteBoolean(fatal);
            // The platform and the project version are joined by an underscore.
            output.Write(BaseProfile.ME.platform + "_" + VersionController.ME.ProjectVersion);
        }
    }
}
