// Stand-in for iTween: the tweens the menus use, applied at once rather than over time.
using System;
using System.Collections;
using UnityEngine;

public static class iTween
{
    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    // Adds x, y and z to the position.
    public static void MoveBy(GameObject target, Hashtable args) =>
        target.transform.position += new Vector3(Get(args, "x", 0), Get(args, "y", 0), Get(args, "z", 0));

    // Sets the scale on the axes given.
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Vector3 s = target.transform.localScale;
        target.transform.localScale = new Vector3(Get(args, "x", s.x), Get(args, "y", s.y), Get(args, "z", s.z));
    }

    static float Get(Hashtable args, string key, float otherwise) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
}
