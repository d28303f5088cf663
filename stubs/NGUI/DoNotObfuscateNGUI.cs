// Stand-in for NGUI's DoNotObfuscateNGUI attribute: marks types (the game's tween enums) to keep their names.
using System;

[AttributeUsage(AttributeTargets.All, Inherited = false)]
public class DoNotObfuscateNGUI : Attribute
{
}
