using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The card templates as a designer set them in the inspector, read from data/cards.json: one entry per
/// CardTemplate class, with "class" (the component), "name" (the GameObject name other cards look up) and public
/// fields by name.
/// </summary>
public static class CardLibrary
{
    public static string DataPath
    {
        get { return Path.Combine(AppContext.BaseDirectory, "data", "cards.json"); }
    }

    /// <summary>
    /// Builds one card GameObject per entry, in the file's order, under a new parent of that name, and returns the
    /// parent, inactive. The cards themselves are active, as in Unity's scene under an inactive container: none
    /// wakes while the parent is inactive; a card wakes (CardTemplate.Awake finds HexSelector and Globals) when the
    /// parent is activated, and every Instantiate'd copy wakes at once. GameObject fields name a prefab
    /// (Prefabs.Register first), except ReplacedCard, which names a card of the same library.
    /// </summary>
    public static GameObject Build(string parentName)
    {
        var parent = new GameObject(parentName);
        parent.SetActive(false);
        MethodInfo add = typeof(GameObject).GetMethods().First(m => m.Name == "AddComponent" && m.IsGenericMethodDefinition);
        var cards = new Dictionary<string, GameObject>();
        var built = new List<CardTemplate>();
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(DataPath)))
        {
            JsonElement[] entries = doc.RootElement.EnumerateArray().ToArray();
            foreach (JsonElement entry in entries)
            {
                string className = entry.GetProperty("class").GetString();
                Type type = typeof(CardTemplate).Assembly.GetType(className);
                if (type == null || !type.IsSubclassOf(typeof(CardTemplate)))
                {
                    throw new InvalidDataException("cards.json: " + className + " is not a CardTemplate class");
                }
                var card = new GameObject(entry.GetProperty("name").GetString());
                card.transform.SetParent(parent.transform);
                built.Add((CardTemplate)add.MakeGenericMethod(type).Invoke(card, null));
                cards.Add(card.name, card);
            }
            for (int i = 0; i < entries.Length; i++)
            {
                foreach (JsonProperty field in entries[i].EnumerateObject())
                {
                    if (field.Name != "class" && field.Name != "name")
                    {
                        Set(built[i], field.Name, field.Value, cards);
                    }
                }
            }
        }
        return parent;
    }

    static void Set(CardTemplate card, string name, JsonElement value, Dictionary<string, GameObject> cards)
    {
        FieldInfo field = card.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
        if (field == null)
        {
            throw new InvalidDataException("cards.json: " + card.name + " has no public field " + name);
        }
        Type type = field.FieldType;
        object result;
        if (type == typeof(int))
        {
            result = value.GetInt32();
        }
        else if (type == typeof(float))
        {
            result = value.GetSingle();
        }
        else if (type == typeof(bool))
        {
            result = value.GetBoolean();
        }
        else if (type == typeof(string))
        {
            result = value.GetString();
        }
        else if (type == typeof(Color))
        {
            float[] c = value.EnumerateArray().Select(e => e.GetSingle()).ToArray();
            result = new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f);
        }
        else if (type == typeof(GameObject))
        {
            result = name == "ReplacedCard" ? cards[value.GetString()] : Prefabs.Get(value.GetString());
        }
        else
        {
            throw new InvalidDataException("cards.json: " + card.name + "." + name + " has a type not read here: " + type.Name);
        }
        field.SetValue(card, result);
    }
}
