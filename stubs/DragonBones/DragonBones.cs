// Stand-in for the DragonBones Unity runtime (DragonBones): loads armature data from Resources JSON and keeps animation state; no rendering.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace DragonBones
{
    public class Rectangle
    {
        public float x, y, width, height;
    }

    public class SkinData
    {
        public string name;
    }

    public class ArmatureData
    {
        public string name;
        public readonly Rectangle aabb = new Rectangle();
        public readonly Dictionary<string, SkinData> skins = new Dictionary<string, SkinData>();
        public readonly List<string> animationNames = new List<string>();
    }

    public class DragonBonesData
    {
        public string name;
        public readonly List<string> armatureNames = new List<string>();
        public readonly Dictionary<string, ArmatureData> armatures = new Dictionary<string, ArmatureData>();
    }

    public class UnityTextureAtlasData
    {
        public string name;
        public Material texture;
    }

    public class Animation
    {
        public readonly List<string> animationNames;
        public float timeScale = 1;
        public string lastAnimationName;
        public int playTimes;
        public bool isPlaying;

        internal Animation(List<string> names)
        {
            animationNames = names;
        }

        // Starts the named animation (playTimes 0 = loop forever, -1 = the animation's own count); unknown names play nothing.
        public void Play(string animationName, int playTimes = -1)
        {
            // Returns nothing in this stub, whereas DragonBones returns the new AnimationState, or
            // null for an unknown name.
            if (!animationNames.Contains(animationName))
            {
                Debug.LogWarning("Non-existent animation. " + animationName);
                return;
            }
            lastAnimationName = animationName;
            this.playTimes = playTimes;
            // Nothing advances time in this stub, so isPlaying stays true from here on; in
            // DragonBones it turns false once the requested plays have finished.
            isPlaying = true;
        }

        public void FadeIn(string animationName, float fadeInTime = -1, int playTimes = -1, int layer = 0)
        {
            // fadeInTime and layer are ignored and the animation switches at once, whereas
            // DragonBones cross-fades over fadeInTime on the given layer.
            Play(animationName, playTimes);
        }
    }

    public class Armature
    {
        public readonly ArmatureData armatureData;
        public readonly Animation animation;
        public SkinData skin;
        public bool flipX;

        internal Armature(ArmatureData data)
        {
            armatureData = data;
            animation = new Animation(data.animationNames);
            data.skins.TryGetValue("default", out skin);
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        public Armature armature { get; internal set; }
        public Animation animation { get { return armature?.animation; } }
    }

    public abstract class BaseFactory
    {
        protected readonly Dictionary<string, DragonBonesData> dragonBonesDataMap = new Dictionary<string, DragonBonesData>();

        // Finds the armature in the named data, or in any loaded data when the name is empty.
        public ArmatureData GetArmatureData(string name, string dragonBonesName = "")
        {
            foreach (DragonBonesData data in dragonBonesDataMap.Values)
            {
                if (!string.IsNullOrEmpty(dragonBonesName) && data.name != dragonBonesName) continue;
                if (data.armatures.TryGetValue(name, out ArmatureData armature)) return armature;
            }
            return null;
        }

        public bool ReplaceSkin(Armature armature, SkinData skin, bool isOverride = false, List<string> exclude = null)
        {
            if (armature == null || skin == null) return false;
            // Only the skin reference changes and isOverride and exclude are ignored, whereas
            // DragonBones swaps the slots' displays to those of the new skin.
            armature.skin = skin;
            return true;
        }
    }

    public class UnityFactory : BaseFactory
    {
        static UnityFactory instance;

        public static UnityFactory factory { get { return instance ?? (instance = new UnityFactory()); } }

        static JObject LoadJson(string path)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                Debug.LogError("Could not load DragonBones data: " + path);
                return null;
            }
            return JObject.Parse(asset.text);
        }

        public DragonBonesData LoadDragonBonesData(string path, string name = "", float scale = 0.01f)
        {
            if (!string.IsNullOrEmpty(name) && dragonBonesDataMap.TryGetValue(name, out DragonBonesData known)) return known;
            JObject json = LoadJson(path);
            if (json == null) return null;
            DragonBonesData data = new DragonBonesData { name = string.IsNullOrEmpty(name) ? (string)json["name"] : name };
            foreach (JToken a in json["armature"] ?? new JArray())
            {
                ArmatureData armature = new ArmatureData { name = (string)a["name"] };
                JToken box = a["aabb"];
                if (box != null)
                {
                    armature.aabb.x = (float?)box["x"] * scale ?? 0;
                    armature.aabb.y = (float?)box["y"] * scale ?? 0;
                    armature.aabb.width = (float?)box["width"] * scale ?? 0;
                    armature.aabb.height = (float?)box["height"] * scale ?? 0;
                }
                foreach (JToken s in a["skin"] ?? new JArray())
                {
                    string skinName = (string)s["name"] ?? "default";
                    armature.skins[skinName] = new SkinData { name = skinName };
                }
                foreach (JToken anim in a["animation"] ?? new JArray()) armature.animationNames.Add((string)anim["name"]);
                data.armatureNames.Add(armature.name);
                data.armatures[armature.name] = armature;
            }
            dragonBonesDataMap[data.name ?? path] = data;
            return data;
        }

        public UnityTextureAtlasData LoadTextureAtlasData(string path, string name = "", float scale = 1.0f, bool isUGUI = false)
        {
            JObject json = LoadJson(path);
            if (json == null) return null;
            return new UnityTextureAtlasData { name = string.IsNullOrEmpty(name) ? (string)json["name"] : name, texture = new Material() };
        }

        // Builds a GameObject named after the armature, holding its component; null if the armature is unknown.
        public UnityArmatureComponent BuildArmatureComponent(string armatureName, string dragonBonesName = "", string skinName = "", string textureAtlasName = "")
        {
            ArmatureData data = GetArmatureData(armatureName, dragonBonesName);
            if (data == null)
            {
                Debug.LogWarning("No armature data: " + armatureName);
                return null;
            }
            UnityArmatureComponent component = new GameObject(armatureName).AddComponent<UnityArmatureComponent>();
            component.armature = new Armature(data);
            if (!string.IsNullOrEmpty(skinName) && data.skins.TryGetValue(skinName, out SkinData skin)) component.armature.skin = skin;
            return component;
        }
    }
}
