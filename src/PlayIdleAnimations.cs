/*
 * Picks clips from the first Animation found on this object or its children: one base clip loops
 * on layer 0, while other clips are cross-faded over it on layer 1 at random intervals. Start
 * sorts the clips once by comparing their names with rd.cW(). Update then times each pick from the
 * chosen clip's length plus a random pause.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Attach this script to any object that has child animations. Clips that begin their names with the string "idle" (case insensitive) will be considered to be
/// idle animations, and will be other animations will be ignored.
/// </summary>

[AddComponentMenu("NGUI/Examples/Play Idle Animations")]
public class PlayIdleAnimations : MonoBehaviour
{
    Animation anim;
    AnimationClip baseClip;
    float nextPickTime = 0.0f;
    int lastPicked = 0;
    List<AnimationClip> agitations = new List<AnimationClip>();

    void Start()
    {
        anim = GetComponentInChildren<Animation>();

        // Without an Animation, only this component is removed, after a warning that names the
        // object's hierarchy path.
        if (anim == null)
        {
            Debug.LogWarning(NGUITools.GetHierarchy(gameObject) + rd.cv());
            Destroy(this);
        }
        else
        {
            foreach (AnimationState state in anim)
            {
                // An exact name match becomes the base loop on layer 0. Names that only start with
                // the same text go on layer 1, so they play over it.
                if (state.clip.name == rd.cW())
                {
                    state.layer = 0;
                    baseClip = state.clip;
                    anim.Play(baseClip.name);
                }
                else if (state.clip.name.StartsWith(rd.cW()))
                {
                    state.layer = 1;
                    agitations.Add(state.clip);
                }
            }
            // With no clip to alternate to, the component removes itself.
            if (agitations.Count == 0) Destroy(this);
        }
    }

    void Update()
    {
        // nextPickTime starts at 0, so the first Update makes a pick at once.
        if (nextPickTime < Time.time)
        {
            if (agitations.Count == 1)
            {
                AnimationClip clip = agitations[0];
                nextPickTime = Time.time + clip.length + Random.Range(5f, 15f);
                anim.CrossFade(clip.name);
            }
            else
            {
                int rand = Random.Range(0, agitations.Count - 1);

                // If the draw repeats the last pick, it moves to the next index, wrapping to 0.
                // With 3 clips and lastPicked 1, a draw of 1 becomes 2.
                if (lastPicked == rand)
                {
                    ++rand;
                    if (rand >= agitations.Count) rand = 0;
                }

                lastPicked = rand;
                AnimationClip clip = agitations[rand];
                nextPickTime = Time.time + clip.length + Random.Range(2f, 8f);
                anim.CrossFade(clip.name);
            }
        }
    }
}
