using UnityEngine;
using System;

/// <summary>
/// Contains the data for effects that can be played at any point during a level.
/// </summary>
[Serializable]
public class BasicEffectData
{
    /// <summary>
    /// the name of the effect. It is used by the LevelLintHandler to save analytics
    /// data and thus has to follow certain requirements.
    /// 
    /// (@see: LevelConfigManualTest.LEVEL_EFFECT_NAME_PATTERN )
    /// </summary>
    public string m_name;

    /// <summary>
    /// The EffectManager of the effect that will be activated if the level is absolutely deterministic.
    /// If the levels are not deterministic for all players, then this effect will never be activated.
    /// 
    /// For an exemplary use case, pleas look at ScratchedMetalDoor...
    /// 
    /// So if you are not sure about whether the level will always produce the same results every time, just keep it null!
    /// </summary>
    public EffectManager m_effect_sync;

    /// <summary>
    /// The EffectManager for the effect that will be activated if the level is NOT deterministic. 
    /// This means that the players can experience different calculations and therfore different results.
    /// 
    /// For examples, please also look at ScratchedMetalDoor...
    /// </summary>
    public EffectManager m_effect_random;
}
