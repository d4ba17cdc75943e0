// The stand-in engine's prefab reader. A prefab is a text file under Resources/, one line an object, indented two
// spaces a level: `Name: Component field=value Component field=a,b event=Method(arg) inactive`. A field belongs to
// the component before it; `Transform` names the object's own, and a Vector3 is `x,y`. An object or component field
// takes paths from the prefab's root, a field of another asset type blank assets of the names given, an event a
// persistent listener on the nearest component at or above its object that has the method, as the editor binds it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class PrefabReader
    {
        public static GameObject Read(string file)
        {
            var path = new List<GameObject>();
            var fields = new List<(Component component, string field, string value)>();
            foreach (var line in File.ReadAllLines(file).Where(l => l.Trim() != ""))
            {
                int depth = (line.Length - line.TrimStart().Length) / 2;
                var parts = line.Trim().Split(": ", 2);
                var go = new GameObject(parts[0], false) { isAsset = true };
                path.RemoveRange(depth, path.Count - depth);
                if (depth > 0) go.transform.parent = path[depth - 1].transform;
                path.Add(go);
                Component component = null;
                foreach (var token in parts.Length > 1 ? parts[1].Split(' ') : new string[0])
                {
                    int eq = token.IndexOf('=');
                    if (token == "inactive") go.SetActiveRaw(false);
                    else if (eq < 0) component = token == "Transform" ? go.transform : go.AddComponent(FindType(token));
                    else fields.Add((component, token.Substring(0, eq), token.Substring(eq + 1)));
                }
            }
            foreach (var f in fields) Set(path[0], f.component, f.field, f.value);
            return path[0];
        }

        static Dictionary<string, Type> types = new Dictionary<string, Type>();

        static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out var type))
                types[name] = type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
            return type;
        }

        static void Set(GameObject root, Component component, string name, string value)
        {
            var field = component.GetType().GetField(name);
            var type = field.FieldType;
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                Bind((UnityEventBase)field.GetValue(component), component.transform, root, value);
                return;
            }
            if (!type.IsArray)
            {
                field.SetValue(component, Parse(root, type, value));
                return;
            }
            var items = value.Split(',');
            var array = Array.CreateInstance(type.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++) array.SetValue(Parse(root, type.GetElementType(), items[i]), i);
            field.SetValue(component, array);
        }

        static object Parse(GameObject root, Type type, string value)
        {
            if (type == typeof(GameObject)) return root.transform.Find(value).gameObject;
            if (typeof(Component).IsAssignableFrom(type)) return root.transform.Find(value).gameObject.GetComponent(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                var asset = (Object)Activator.CreateInstance(type);
                asset.name = value;
                return asset;
            }
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(Vector3))
            {
                var v = value.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                return new Vector3(v[0], v[1]);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        static void Bind(UnityEventBase e, Transform at, GameObject root, string value)
        {
            int open = value.IndexOf('(');
            string method = open < 0 ? value : value.Substring(0, open);
            for (var t = at; t != null; t = t.parent)
                foreach (var target in t.gameObject.components)
                {
                    var m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == method);
                    if (m == null) continue;
                    e.Bind(target, method, open < 0 ? null : Parse(root, m.GetParameters()[0].ParameterType, value.Substring(open + 1, value.Length - open - 2)));
                    return;
                }
            throw new InvalidDataException("No component above " + at.name + " has " + method);
        }
    }
}
