using UnityEngine;
using System;
using TMPro;

/// <summary>
/// Value pair handed to SetupEnemy.setupCharacter, which writes both colours into the material
/// property block.
/// </summary>
[Serializable]
public struct SkinAndHair{
    public Color skinTint;
    public Color hairColor;
}

[Serializable]
    public class EnemyType
    {   
        [Header ("Skin Color")]
        public Vector3 skinTint;                        //base skincolor for variant
        public float skinTintVariation;                 // 0..1, how far will this variant generate other skintones over the base skintone
        [Header ("Suggested Hair Colors :")]
        public Color[] hairColors;                      // used to randomly chose one of the given hair colors for that Enemy variant

    }
