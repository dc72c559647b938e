/*
 * Passes one argument Hashtable per type through a static dictionary: Set overwrites any earlier
 * table, and Get returns the stored one, removing it when reset is true, or def when none is
 * stored.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class InitArgs
{
    static Dictionary<Type, Hashtable> GlobalArgs = new Dictionary<Type, Hashtable>();

    public static void Set(Type typ, Hashtable args)
    {
        GlobalArgs[typ] = args;
    }

    public static Hashtable Get(Type typ, bool reset = false, Hashtable def = null) 
    {
        if (GlobalArgs.ContainsKey(typ))
        {
            Hashtable ht = GlobalArgs[typ];
            if (reset)
                GlobalArgs.Remove(typ);
            return ht;
        }
        else
        {
            return def;
        }
    }
}
