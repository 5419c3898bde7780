/*
 * Fills a static lookup of animator controllers from key and controller pairs set in the inspector
 * each time Start runs, clearing earlier entries first. GetAnimation returns the controller for a
 * key and falls back to the idle entry for null or unknown keys. Before any Start has run, the
 * lookup is null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class WorkerAnimationEditor
{
    public string Key;
    public RuntimeAnimatorController Animation;
}

public class WorkerAnimationController : MonoBehaviour
{
    public static RuntimeAnimatorController GetAnimation(string animationId)
    {
        if (animationId == null || !Animations.ContainsKey(animationId))
        {
            return Animations["work_man_idleness"];
        }
        return Animations[animationId];
    }

    static Dictionary<string, RuntimeAnimatorController> Animations;

    [SerializeField]
    public List <WorkerAnimationEditor> KeysAndAnimations = new List<WorkerAnimationEditor>();

    void Start ()
    {
        if (Animations == null)
        {
            Animations = new Dictionary<string, RuntimeAnimatorController>();
        }
        Animations.Clear();
        foreach (var data in KeysAndAnimations)
        {
            // A key listed twice makes Dictionary.Add throw and stops the fill partway.
            Animations.Add(data.Key, data.Animation);
        }
    }
}
