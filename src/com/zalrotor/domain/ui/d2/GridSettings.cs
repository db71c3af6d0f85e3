/*
 * Plain holder of GridLayoutGroup options that ZalrotorScrollView.SetGrid copies onto its content
 * grid.
 */
using com.zalrotor.airong.utils;
using UnityEngine;
using UnityEngine.UI;

namespace com.zalrotor.domain.ui.d2
{
    public class GridSettings
    {
        public RectOffset padding = null;
        /// <summary>
        /// Zero defaults are skipped by SetGrid, which only applies sizes with magnitude above .01.
        /// </summary>
        public Vector2 cellSize = Statics.VECTOR2_ZERO, spacing = Statics.VECTOR2_ZERO;
        public GridLayoutGroup.Corner corner = GridLayoutGroup.Corner.UpperLeft;
        public GridLayoutGroup.Axis axis = GridLayoutGroup.Axis.Horizontal;
        public TextAnchor childAlignment = TextAnchor.UpperLeft;
        public GridLayoutGroup.Constraint constraint = GridLayoutGroup.Constraint.Flexible;
        public int constraintCount;
    }
}
