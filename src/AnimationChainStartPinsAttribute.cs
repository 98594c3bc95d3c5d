/*
 * Declares a memberless custom attribute, which can mark code elements but carries no data.
 */
using System;

public class AnimationChainStartPinsAttribute : Attribute
{
}
