/*
 * Displays one scoreboard line in four text fields found under the Position, Name, Kills and
 * Deaths children.
 */
using com.zalrotor.domain.ui.d2;
using com.main.components;
using UnityEngine;

namespace com.main.ui.ranking
{
    public class RankingScoreElement : ThunderComponent
    {
        private void Awake()
        {
            this.mPosition = base.TransformChildAddComponent<ZalrotorText>(base.transform, "Position");
            this.mName = base.TransformChildAddComponent<ZalrotorText>(base.transform, "Name");
            this.mKills = base.TransformChildAddComponent<ZalrotorText>(base.transform, "Kills");
            this.mDeaths = base.TransformChildAddComponent<ZalrotorText>(base.transform, "Deaths");
        }

        /// <summary>
        /// Values are shown as passed, already formatted by the caller; Awake must have run first
        /// so the text fields exist.
        /// </summary>
        public void Initiate(string position, string name, string kills, string deaths)
        {
            this.mPosition.text = position;
            this.mName.text = name;
            this.mKills.text = kills;
            this.mDeaths.text = deaths;
        }

        private ZalrotorText mPosition;

        private ZalrotorText mName;

        private ZalrotorText mKills;

        private ZalrotorText mDeaths;
    }
}
