/*
 * Defines two property attributes: one that carries an argument type, with object as the default,
 * and one plain marker.
 */
using System;
using PPTech;
using UnityEngine;

public class WorldMapEventAttribute : PropertyAttribute {
  public WorldMapEventAttribute(Type argument) {
    Argument = argument;
  }

  public WorldMapEventAttribute() {
    Argument = typeof(object);
  }

  public Type Argument {
    get; private set;
  }
}

public class SceneAttribute : PropertyAttribute {
}
