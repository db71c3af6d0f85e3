namespace com.zalrotor.domain.domain.main
{
    public class SessionManager
    {
        public static readonly SessionManager ME = new SessionManager();
        //roundId has the intuitions of the current state being legit
        private long roundId;
        private SessionManager(){}

        public void resetSession()
        {
            roundId = 0;
        }

        public long produceRoundId()
        {
            return ++roundId;
        }
    }
}
