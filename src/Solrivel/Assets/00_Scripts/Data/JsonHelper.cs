/*
 * Converts a Color to a JSON object with r, g, b and a fields and back; when reading, a missing a
 * gives alpha 1.
 */
using SimpleJSON;
using UnityEngine;

public static class JsonHelper
{
    public static JSONClass ColorToJson(Color color)
    {
        JSONClass j = new JSONClass();
        j.Add("r", new JSONData(color.r));
        j.Add("g", new JSONData(color.g));
        j.Add("b", new JSONData(color.b));
        j.Add("a", new JSONData(color.a));
        return j;
    }

    public static Color ColorFromJson(JSONClass j)
    {
        return new Color(j["r"].AsFloat, j["g"].AsFloat, j["b"].AsFloat, j.ContainsKey("a") ? j["a"].AsFloat : 1f);
    }
}
