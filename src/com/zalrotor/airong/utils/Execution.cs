namespace com.zalrotor.airong.utils {
    /// <summary>How this build runs; a production build sets production.</summary>
    public class Execution {
        public static readonly Execution ME = new Execution();
        public bool production { get; set; }
    }
}
