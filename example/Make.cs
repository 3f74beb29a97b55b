using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Small builders for the repeated shapes of the scenes and prefabs: objects, UI elements,
    /// sound players, named placeholder art, and the one reflection helper for private fields.
    /// </summary>
    public static class Make
    {
        const BindingFlags AnyField = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// Sets a field as a scene file would, private ones too (the first found up the class
        /// chain). The target may be a Type, for a static field.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            Type type = target as Type ?? target.GetType();
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, AnyField | BindingFlags.DeclaredOnly);
                if (f == null) continue;
                f.SetValue(f.IsStatic ? null : target, value);
                return;
            }
            throw new MissingFieldException(type.Name, field);
        }

        /// <summary>A scene reference, as the editor stores it (SceneField keeps only a private name).</summary>
        public static SceneField Scene(string name)
        {
            var field = new SceneField();
            Set(field, "sceneName", name);
            return field;
        }

        /// <summary>A named placeholder sprite: art is blank.</summary>
        public static Sprite Sprite(string name) => new Sprite(name);

        public static GameObject Obj(string name, GameObject parent = null, string tag = null, bool active = true)
        {
            return Setup(new GameObject(name), parent, tag, active);
        }

        /// <summary>A UI element: its Transform is a RectTransform.</summary>
        public static GameObject Ui(string name, GameObject parent = null, bool active = true)
        {
            return Setup(new GameObject(name, typeof(RectTransform)), parent, null, active);
        }

        static GameObject Setup(GameObject go, GameObject parent, string tag, bool active)
        {
            if (parent != null) go.transform.SetParent(parent.transform, false);
            if (tag != null) go.tag = tag;
            if (!active) go.SetActive(false);
            return go;
        }

        public static GameObject At(this GameObject go, float x, float y)
        {
            go.transform.position = new Vector3(x, y, 0);
            return go;
        }

        public static Image Img(string name, GameObject parent, string sprite = null, bool active = true)
        {
            var image = Ui(name, parent, active).AddComponent<Image>();
            if (sprite != null) image.sprite = Sprite(sprite);
            return image;
        }

        public static Text Txt(string name, GameObject parent, string text = "", bool active = true)
        {
            var t = Ui(name, parent, active).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static TextMeshProUGUI Tmp(string name, GameObject parent, string text = "", bool active = true)
        {
            var t = Ui(name, parent, active).AddComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        /// <summary>A button with its Image, as the UI menu makes one.</summary>
        public static Button Btn(string name, GameObject parent, bool active = true)
        {
            var image = Img(name, parent, name, active);
            return image.gameObject.AddComponent<Button>();
        }

        /// <summary>A trigger or solid box collider.</summary>
        public static BoxCollider2D Box(GameObject go, bool trigger = false)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = trigger;
            return box;
        }

        public static SpriteRenderer Sprited(GameObject go, string sprite)
        {
            var sr = go.AddComponent<SpriteRenderer>();
            sr.sprite = Sprite(sprite);
            return sr;
        }

        public static Rigidbody2D Body(GameObject go, float gravity = 0)
        {
            var rb = go.AddComponent<Rigidbody2D>();
            rb.gravityScale = gravity;
            return rb;
        }

        /// <summary>
        /// A sound player (AudioSource + AudioSourcePlayer) with one placeholder clip named after it.
        /// </summary>
        public static AudioSourcePlayer Player(string name, GameObject parent = null, bool active = true)
        {
            var go = Obj(name, parent, null, active);
            go.AddComponent<AudioSource>();
            var player = go.AddComponent<AudioSourcePlayer>();
            player.clips = new[] { Clip(name) };
            return player;
        }

        public static AudioClip Clip(string name, float length = 0.5f) => new AudioClip(name, length);
    }
}
