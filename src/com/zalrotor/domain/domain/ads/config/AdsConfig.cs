/*
 * Serializable classes that JsonUtility fills from the ads config JSON, so each field name must
 * match its JSON key exactly. Each ToString builds a JSON-like string by hand for logging, nesting
 * the network and key objects inside it.
 */
using System;
using System.Text;

namespace com.zalrotor.domain.domain.ads.config {

    [Serializable]
    public class AdsConfig {
        public RewardedVideo rewarded_video;

        public override string ToString() {
            return "{\"rewarded_video\": " + rewarded_video.ToString() + "}";
        }
    }

    [Serializable]
    public class RewardedVideo {
        public Network[] networks;
        /// <summary>
        /// Read by IronSourceEngine as a number of seconds and multiplied by 1000 to set its ad
        /// loading timer.
        /// </summary>
        public int wait;
        public int iosCallback;

        public override string ToString() {
            var network = new StringBuilder();
            network.Append("\"networks\":");
            foreach (var net in networks) {
                network.Append("[{");
                network.Append(net.ToString());
                network.Append("}],");
            }

            network.Append(",\"wait\": " + wait);
            network.Append("\"iosCallback\": " + iosCallback);

            return network.ToString();
        }
    }
    
    [Serializable]
    public class Network {
        /// <summary>
        /// Upper-cased and compared with the engine's network string to pick which keys an engine
        /// uses.
        /// </summary>
        public string name;
        public bool active;
        public double share;
        public Keys keys;

        public override string ToString() {
            return "{\"name\":" + name + ",\"active\":" + active + ",\"share\":" + share + ",\"keys\":" + keys.ToString() + "}";
        }
    }

    [Serializable]
    public class Keys {
        /// <summary>
        /// Per-platform ad unit ids, which getKeysForPlatform maps to Platform.IOS and
        /// Platform.ANDROID.
        /// </summary>
        public string iOS;
        public string Android;

        public override string ToString() {
            return "{\"iOS\":\"" + iOS + "\",\"Android\":\"" + Android + "\"}";
        }
    }
}
