/*
 * Holds a base hex, a roadless texture and indexed road textures.
 */
using System.Collections.Generic;
using UnityEngine;

public class HexTexturesStorer : MonoBehaviour
{
	public Hex baseHexObject;
	public GameObject textureWithoutRoad;
	public List<GameObject> texturesWithRoad;
}
