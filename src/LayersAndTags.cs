/*
 * String constants for Unity layer and tag names, grouped in nested Layer and Tag classes so
 * callers avoid typing literals.
 */
using UnityEngine;

public class LayersAndTags : MonoBehaviour {
    public class Layer
    {
        public const string EDGE_DETECTOR_NODE = "EdgeDetectorNode";

        public const string CONNECTION_LINE_NODE = "ConnectionLineNode";
    }

	/// <summary>
	/// EDGE_DETECTOR_NODE and CONNECTION_LINE_NODE repeat here with the same strings, used as tag
	/// names.
	/// </summary>
	public class Tag
	{
		public const string BOX = "Box";
		public const string GUZIK = "Guzik";
		public const string TOUCH_DETECTOR = "TouchDetector";
		public const string BOX_BLOCK = "BoxBlock";
		public const string GO_UP = "GoUp";
		public const string GUZIK_ARROW = "GuzikArrow";
		public const string EDGE_DETECTOR_NODE = "EdgeDetectorNode";
        public const string EDGE_DETECTOR_RAYCAST_POINT = "EdgeDetectorRaycastPoint";
        public const string CONNECTION_LINE_NODE = "ConnectionLineNode";
        public const string CONNECTION_LINE = "ConnectionLine";
        public const string CONNECTION_LINE_VISIBILITY_CHECK = "ConnectionLineVisibilityCheck";
	}
}
