/*
 * Builds and wires scene objects by reflection. Make creates GameObjects with components, and Set
 * and Get reach instance fields of any access level anywhere up the base-type chain. Fill walks
 * the project's behaviours under a root, asks Find for a value for each empty serialized Object
 * field, and queues every new behaviour Find makes so its own fields are filled too. Find tries
 * four steps in order: a component on the owner itself, a child with the field's name, the single
 * matching component among all objects, and last a new child made under a UI owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // What the editor does for a scene: make objects, set serialized values, and fill the references
    // left out by rule (DESIGN.md: the one object of that type in the scene, else a child named after
    // the field holding that component; UI parts missing under a screen are made).
    public static class SceneTools
    {
        /// <summary>
        /// Matches instance fields, both public and not; static fields are never found through
        /// Field.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Types Find handles as per-screen UI parts: they skip the search for a single matching
        /// component and, like concrete behaviours, may be created as children of a RectTransform
        /// owner.
        /// </summary>
        private static readonly HashSet<Type> Parts = new HashSet<Type>
        {
            typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(Text), typeof(Image), typeof(RawImage),
            typeof(Button), typeof(Toggle), typeof(ToggleGroup), typeof(CanvasGroup), typeof(Selectable), typeof(Graphic),
            typeof(ParticleSystem),
        };

        public static GameObject Make(string name, Transform parent, params Type[] components)
        {
            // RectTransform goes to the constructor so the object starts with it in place of a
            // plain Transform, and the loop below skips it; every other type is added in the order
            // given.
            GameObject go = new GameObject(name, Array.FindAll(components, t => t == typeof(RectTransform)));
            if (parent != null)
            {
                // With worldPositionStays false the local position, rotation and scale are kept,
                // so a new child sits at its parent's origin.
                go.transform.SetParent(parent, false);
            }
            foreach (Type component in components)
            {
                if (component != typeof(RectTransform))
                {
                    go.AddComponent(component);
                }
            }
            return go;
        }

        public static T Make<T>(string name, Transform parent) where T : Component
        {
            return Make(name, parent, typeof(T)).GetComponent<T>();
        }

        public static T Ui<T>(string name, Transform parent) where T : Component
        {
            // RectTransform is always included, so the part can lay out under a canvas.
            return Make(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>();
        }

        // An array field of UI parts, one child each, named after the field and its index (or given names).
        public static T[] Many<T>(Component owner, string field, params string[] names) where T : Component
        {
            // One child per name, in the order of names, and the array keeps that order; for
            // example Many<Button>(menu, "buttons", "A", "B") makes children A and B and stores a
            // two-element array. The children exist before Set runs, so a missing field throws
            // only after they are made.
            T[] parts = Array.ConvertAll(names, n => Ui<T>(n, owner.transform));
            Set(owner, field, parts);
            return parts;
        }

        public static void Set(object target, string field, object value)
        {
            // A missing field throws ArgumentException here, whereas Get has no such check and
            // fails with a NullReferenceException, or with InvalidCastException when the type does
            // not match.
            FieldInfo f = Field(target.GetType(), field);
            if (f == null)
            {
                throw new ArgumentException(target.GetType().Name + " has no field " + field);
            }
            f.SetValue(target, value);
        }

        public static T Get<T>(object target, string field)
        {
            return (T)Field(target.GetType(), field).GetValue(target);
        }

        private static FieldInfo Field(Type type, string name)
        {
            // Walks from the runtime type down its base types with DeclaredOnly, because GetField
            // with NonPublic does not return private fields declared on a base class. The most
            // derived declaration of a name wins.
            for (; type != null; type = type.BaseType)
            {
                FieldInfo f = type.GetField(name, Fields | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        // Fills every null serialized reference of every behaviour under root, and of the parts made for them.
        public static void Fill(GameObject root)
        {
            // The pool for the single-match search: every component on the objects
            // HostOnly.AllObjects yields. It grows as Fill makes behaviours.
            List<Component> all = HostOnly.AllObjects.SelectMany(g => g.GetComponents<Component>()).ToList();
            // Only behaviours from the assembly that holds GameStateMachine are filled, inactive
            // ones included; Unity's own types and those of other libraries are left alone.
            Queue<MonoBehaviour> queue = new Queue<MonoBehaviour>(root.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.GetType().Assembly == typeof(GameStateMachine).Assembly));
            while (queue.Count > 0)
            {
                MonoBehaviour behaviour = queue.Dequeue();
                // Stops before MonoBehaviour, so serialized fields inherited from project base
                // classes are filled while Unity's own fields are not.
                for (Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (FieldInfo f in type.GetFields(Fields | BindingFlags.DeclaredOnly))
                    {
                        bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                        // Skips fields Unity would not serialize, fields that are not
                        // UnityEngine.Object references, and references already set, so values set
                        // by hand are kept. The cast uses Unity's overloaded comparison, so a
                        // destroyed object counts as null.
                        if (!serialized || f.IsStatic || !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || (UnityEngine.Object)f.GetValue(behaviour) != null)
                        {
                            continue;
                        }
                        // When Find returns null the field simply stays empty and no error is
                        // raised.
                        UnityEngine.Object value = Find(behaviour, f, all);
                        if (value != null)
                        {
                            f.SetValue(behaviour, value);
                        }
                        // A newly made project behaviour joins the pool, so later searches count
                        // it, and joins the queue, so its own fields get filled. The Contains
                        // check keeps a behaviour that is already in the pool from being queued
                        // twice.
                        if (value is MonoBehaviour made && !all.Contains(made) && made.GetType().Assembly == typeof(GameStateMachine).Assembly)
                        {
                            all.Add(made);
                            queue.Enqueue(made);
                        }
                    }
                }
            }
        }

        private static UnityEngine.Object Find(MonoBehaviour owner, FieldInfo f, List<Component> all)
        {
            Type type = f.FieldType;
            // Step one is a component on the owner itself. GameObject and Transform types skip
            // this step, since for them it would only return the owner's own object.
            if (type != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(type) && owner.GetComponent(type) != null)
            {
                return owner.GetComponent(type);
            }
            // Step two is any descendant named like the field, case-insensitively, inactive ones
            // included and the owner excluded; for example a field "title" matches a child called
            // "Title".
            Transform child = owner.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t != owner.transform && string.Equals(t.name, f.Name, StringComparison.OrdinalIgnoreCase));
            if (child != null)
            {
                // A child found by name ends the search even when it lacks the component; Find
                // then returns null without trying the later steps.
                return type == typeof(GameObject) ? child.gameObject : (UnityEngine.Object)child.GetComponent(type);
            }
            if (!Parts.Contains(type) && type != typeof(GameObject))
            {
                // Step three takes a component only when exactly one in the pool matches; zero or
                // several matches fall through.
                List<Component> hits = all.Where(c => type.IsInstanceOfType(c)).ToList();
                if (hits.Count == 1)
                {
                    return hits[0];
                }
            }
            bool behaviour = typeof(MonoBehaviour).IsAssignableFrom(type) && !type.IsAbstract;
            // Step four creates a child, but only when the owner is a UI object and the type is a
            // part or a concrete behaviour; in every other case the result is null.
            if (!(owner.transform is RectTransform) || !(Parts.Contains(type) || behaviour))
            {
                return null;
            }
            // The child is named after the field, so a later Fill finds it again by the name step.
            GameObject made = Make(f.Name, owner.transform, typeof(RectTransform));
            if (type == typeof(GameObject))
            {
                return made;
            }
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                return made.transform;
            }
            // Abstract part types become concrete ones: Selectable becomes Button and Graphic
            // becomes Image. A Button also gets an Image, added before it.
            Type component = type == typeof(Selectable) ? typeof(Button) : type == typeof(Graphic) ? typeof(Image) : type;
            if (component == typeof(Button))
            {
                made.AddComponent<Image>();
            }
            return made.AddComponent(component);
        }
    }
}
