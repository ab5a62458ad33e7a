/*
 * Each time the object is enabled, picks a random animation from the assigned armature and plays
 * it, passing Times as the play count.
 */
using DragonBones;
using UnityEngine;

public class PlayOnShow : MonoBehaviour
{
    public UnityArmatureComponent armature;
    public string animationName;
    private int randomIndex;

    private void OnEnable()
    {
        randomIndex = Random.Range(0, armature.animation.animationNames.Count);
        animationName = armature.animation.animationNames[randomIndex];
        armature.animation.Play(animationName, Times);
    }

    public int Times = -1;
}
