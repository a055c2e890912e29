using System;
using UnityEngine;
/// <summary> You need a special UnityEvent for creating and editting new Types for them inside the Inspector </summary>
[Serializable]
public class SoundAction : UnityEngine.Events.UnityEvent<AudioClip, bool> { }
