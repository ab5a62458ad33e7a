/*
 * Sets up a DragonBones test scene. On start it tweens the object's rotation, loads one skeleton
 * and texture atlas twice, and builds a background armature and a main armature under this
 * transform. It plays "idle" on the main armature and adds a transparent UI Image sized to that
 * armature's bounding box. Each frame, Update reads single key presses: W and S step through
 * names, F flips, Q and E change a shared time scale, and Z swaps skins. These keys act only on
 * the armatures in unityArmatures, which holds just the main one, so the background armature is
 * never affected.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public class Performance : MonoBehaviour
{
    private readonly List<UnityArmatureComponent> unityArmatures = new List<UnityArmatureComponent>();

    /// <summary>
    /// Animation names that W and S cycle through by curIndex; with two entries, W from index 1
    /// wraps to 0 and S from index 0 wraps to 1.
    /// </summary>
    private string[] names = new []{ "idle","hit",};
    /// <summary>
    /// Time scale shared by the Q and E handlers and copied to every listed armature after each
    /// change.
    /// </summary>
    private float curTimeScale = 1;
    /// <summary>
    /// Only its length is read, to wrap _skinIndex in the Z handler.
    /// </summary>
    private static readonly string[] SKINS = new string[] { "skin_a", "skin_b", "skin_c" };

    /// <summary>
    /// Reassigned in BuildArmatureComponent, so any value set in the Inspector is replaced at
    /// start.
    /// </summary>
    public DragonBonesData siknBoneData ;
    public UnityTextureAtlasData siknTextureData;
    public DragonBonesData siknBoneData2 ;
    public UnityTextureAtlasData siknTextureData2;
    
    
    private void Start()
    {
        // Starts tilted 10 degrees about Z, then the sequence tweens to 30 degrees about X over
        // 0.2 seconds with an elastic overshoot.
        this.transform.localRotation = Quaternion.Euler(0, 0, 10);
        DOTween.Sequence().Append(this.transform.DORotate(new Vector3(30, 0, 0),0.2f).SetEase(Ease.OutElastic));
        
        var target = GetComponent<Image>();
        var target2 = GetComponent<CanvasGroup>();
        BuildArmatureComponent();
    }

    void text()
    {
    }
    private void BuildArmatureComponent() {

        // Skeleton data is loaded at 0.01 scale and the atlas at scale 1; the second pair below
        // loads the same files under the same names.
        siknBoneData=  UnityFactory.factory.LoadDragonBonesData("Animation/l1_a/l1_a_ske", "l1_a_ske", 0.01f);
        siknTextureData = UnityFactory.factory.LoadTextureAtlasData("Animation/l1_a/l1_a_tex", "l1_a_tex", 1.0f, false);
        
        siknBoneData2=  UnityFactory.factory.LoadDragonBonesData("Animation/l1_a/l1_a_ske", "l1_a_ske", 0.01f);
        siknTextureData2 = UnityFactory.factory.LoadTextureAtlasData("Animation/l1_a/l1_a_tex", "l1_a_tex", 1.0f, false);

        // Background armature built from the second data set; it is parented here but never added
        // to unityArmatures.
        var bg = UnityFactory.factory.BuildArmatureComponent(siknBoneData2.armatureNames[0], "", "", "");
        
        var unityArmatureComponent = UnityFactory.factory.BuildArmatureComponent(siknBoneData.armatureNames[0], "", "", "");
        
        var animations = unityArmatureComponent.animation.animationNames;
        // Prints to the console every animation name that contains "idle".
        for (var i = 0; i < animations.Count; i++) {
            if (animations[i].Contains("idle")) {
                print(animations[i]);
            }
        }
        unityArmatureComponent.transform.SetParent(this.transform);
        bg.transform.SetParent(this.transform);
        
        unityArmatureComponent.animation.Play("idle", 0);
        // Width and height come from the armature data's bounding box (aabb) and are printed with
        // the armature name.
        var width = UnityFactory.factory.GetArmatureData(siknBoneData.armatureNames[0], "").aabb.width;
        var height = UnityFactory.factory.GetArmatureData(siknBoneData.armatureNames[0], "").aabb.height;
        print($"boneData.armatureNames[0]=={siknBoneData.armatureNames[0]}==={width}++++++++++{height}");
        unityArmatureComponent.transform.localPosition = Vector3.zero;
        
        
        var boundsImage = new GameObject("测试").AddComponent<Image>();
        boundsImage.transform.SetParent(this.transform);
        boundsImage.rectTransform.sizeDelta = new Vector2(width, height);
        // A new Image has a centred pivot, so raising it by half its height puts its lower edge at
        // the armature origin, e.g. height 200 gives y 100 and a span from 0 to 200.
        boundsImage.transform.localPosition = new Vector3(0,height/2,0);
        boundsImage.color = new Color(0,0,0,0);
        
        
        // Tweens the atlas texture's colour to half grey over 1 second and back again, repeating
        // forever (-1 loops, Yoyo).
        siknTextureData.texture.DOColor(new Color(0.5f, 0.5f, 0.5f, 1), 1).SetLoops(-1,LoopType.Yoyo);
        unityArmatures.Add(unityArmatureComponent);
    }

    private void Tex()
    {
        

    }

    private void Update()
    {
        
        if (Input.GetKeyDown(KeyCode.W))
        {
            if (curIndex < names.Length - 1)
            {
                curIndex++;
            }
            else
            {
                curIndex = 0;
            }
            
            for (int i = 0; i < unityArmatures.Count; i++)
            {
                // Every listed armature fades into the newly chosen animation.
                unityArmatures[i].animation.FadeIn(names[curIndex], -1, -1, 0);
            }
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            print("翻转");
            for (int i = 0; i < unityArmatures.Count; i++)
            {
                // filp is toggled once per armature inside the loop, so with the single listed
                // armature each press alternates flipX.
                filp = !filp;
                unityArmatures[i].armature.flipX = filp;
                
            }
        }        
        
        if (Input.GetKeyDown(KeyCode.S))
        {
            if (curIndex > 0)
            {
                curIndex--;
            }
            else
            {
                curIndex = names.Length-1;
            }
            
            for (int i = 0; i < unityArmatures.Count; i++)
            {
                unityArmatures[i].animation.FadeIn(names[curIndex], -1, -1, 0);
            }
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            print(curTimeScale);
            // The check runs before the increment, so the scale can go past 2 by up to 0.1 (e.g.
            // 1.95 becomes 2.05) until the next press sets it to 2.
            if (curTimeScale < 2)
            {
                curTimeScale += 0.1f;
            }
            else
            {
                curTimeScale = 2;
            }
            
            for (int i = 0; i < unityArmatures.Count; i++)
            {
                unityArmatures[i].animation.timeScale = curTimeScale;
            }
        } 
        if (Input.GetKeyDown(KeyCode.E))
        {
            print(curTimeScale);
            // Same pattern downward: 0.55 becomes 0.45, and the next press sets 0.5.
            if (curTimeScale > 0.5f)
            {
                curTimeScale -= 0.1f;
            }
            else
            {
                curTimeScale = 0.5f;
            }
            
            for (int i = 0; i < unityArmatures.Count; i++)
            {
                unityArmatures[i].animation.timeScale = curTimeScale;
            }
        } 
        
        if (Input.GetKeyDown(KeyCode.Z)) {
            _skinIndex++;
            // _skinIndex runs 0, 1, 2, 0, ... by wrapping on the three entries of SKINS.
            _skinIndex %= SKINS.Length;

            var replacer = new Dictionary<string, SkinData>();
            // The skin is the "default" skin of the armature whose name is at _skinIndex in the
            // loaded data, not an entry of SKINS, and it is applied to every listed armature.
            var skinData = UnityFactory.factory.GetArmatureData(siknBoneData.armatureNames[_skinIndex], "").skins["default"];
            var slots = new List<string>();
            for (int i = 0; i < unityArmatures.Count; i++) {
                UnityFactory.factory.ReplaceSkin(unityArmatures[i].armature, skinData, false, slots);
            }
        }

    }
    
    private int _skinIndex = 0;
    private int curIndex = 0;
    bool filp= false;

   
}
