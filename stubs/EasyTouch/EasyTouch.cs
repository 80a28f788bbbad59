// Stand-in for EasyTouch, the touch and click library: a tap on an object. The engine stand-in's host
// raises it for a click.
using System;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public GameObject pickedObject;
    }

    public class EasyTouch
    {
        public static event Action<Gesture> On_SimpleTap;

        internal static void Tap(GameObject pickedObject)
        {
            if (On_SimpleTap != null)
            {
                On_SimpleTap(new Gesture { pickedObject = pickedObject });
            }
        }
    }
}
