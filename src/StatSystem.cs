/*
 * An inspector-editable definition of one stat: its type, icon, starting value and the sounds for
 * gaining and losing it, exposed through read-only properties.
 */
using System;
using UnityEngine;

[Serializable]
public class StatSystem
{
    [SerializeField]
    private StatTypes type = StatTypes.Happiness;

    [SerializeField]
    private Sprite icon = null;

    [SerializeField]
    private int defaultValue = 100;

    [SerializeField]
    private AudioClip getStatSound=null;

    [SerializeField]
    private AudioClip loseStatSound=null;

    public StatTypes Type{ get{ return type; } }
    public Sprite Icon { get { return icon; } }
    public int DefaultValue { get { return defaultValue; } }
    public AudioClip GetStatSound { get { return getStatSound; } }
    public AudioClip LoseStatSound { get { return loseStatSound; } }
}
