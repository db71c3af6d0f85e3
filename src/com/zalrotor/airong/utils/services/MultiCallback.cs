namespace com.zalrotor.airong.utils.services {
    /// <summary>Calls the final callback once it has been hit count times.</summary>
    public class MultiCallback {
        public delegate void Callback();

        private readonly Callback final;
        private int remaining;

        public MultiCallback(Callback final, int count) {
            this.final = final;
            remaining = count;
            if (remaining <= 0) final?.Invoke();
        }

        public void hit() {
            if (--remaining == 0) final?.Invoke();
        }
    }
}
