/*
 * Declares feature categories and the contract a feature exposes: its owning Guzik, its category
 * and a click handler.
 */
using UnityEngine;

public enum EFeatureType
{
    SHAPE, ORDER, DIRECTION, NONE, INNER_CUBE_OPENER, JIGSAW, ARROW, MATH,
    CONNECTION_LINE
}

public interface IGuzikFeature
{
    Guzik GetGuzik();
    EFeatureType GetFeatureType();
    void OnClick();
}
