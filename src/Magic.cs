/*
 * Data-only component holding a magic's effect amounts, type and explosion prefab.
 */
using UnityEngine;

public class Magic : BaseGameObject
{
    public float hpAffect;
    public float speedAffect;
    public float timeAffect;
    public MagicType magicType;
    public Transform explosion;
}
