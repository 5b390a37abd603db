using UnityEngine;
using System;

/// <summary>
/// Contains the basic information for effects that are active the whole time during a level. Similiar to Animations.
/// </summary>
[Serializable]
public class SceneEffectData 
{
    /// <summary>
    /// The name of the scene effect. Used for analytics.
    /// </summary>
    public string m_name;

    /// <summary>
    /// The EffectManager that will be used if the level is absolutely deterministic.
    /// </summary>
    public EffectManager m_effect_sync;

    /// <summary>
    /// The position offset, that is used to relocate the scene effect. This is usefull if for example
    /// some birds are suppossed to fly around.
    /// </summary>
    public Vector3 m_position_offset;
}
