/*
 * Immutable pair that links a scroll type to the effect class EffectsManager instantiates for it.
 */
using System;

public struct ScrollScriptContainer
{
    public readonly ScrollType TypeId;
    public readonly Type Script;
    
    public ScrollScriptContainer(ScrollType type, Type script)
    {
        TypeId = type;
        Script = script;
    }
}
