/*
 * Represents one tile of the hex map, holding its offset coordinates, road and type flags, the
 * owning civilization and six edge border objects. HexGrid's Start calls RefreshTexture, which
 * picks a prefab from the road pattern of the six neighbours and swaps it in through the
 * ApplyTexture coroutine. Start spawns the six borders hidden. EnableBorderInfluence later shows
 * or hides them on this tile and its neighbours, depending on which civilization owns each side.
 * ConvertOffsetToPosition turns grid coordinates into world positions, with odd rows shifted by
 * half a tile, and selection and path highlighting are passed on to a GlowHighlight component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Hex : MonoBehaviour, ICanBeSelected
{
	#region Variables
	[SerializeField]
	private GlowHighlight highlight;
	/// <summary>
	/// Read both by this tile's RefreshTexture and by each neighbour's CalculateRoad, so a change
	/// affects the textures of adjacent tiles too.
	/// </summary>
	public bool hasRoad = false;
	public HexType hexType = HexType.Default;
	public Unit unitIn = null;
	public Vector3Int hexCoords;
	// XOffset and YOffset : x and y axis shift in unity. See ConvertOffsetToPosition for more details
	public static float xOffset = 2f;
	public static float yOffset = 1f;
	/// <summary>
	/// Row spacing: with it, a diagonal neighbour 1 across and 1.73 up lies about 2 away, the same
	/// distance as an East neighbour at xOffset 2.
	/// </summary>
	public static float zOffset = 1.73f;
	public static float epsilon = 0.15f;


	[SerializeField]
	public GameObject baseBorder;

	/// <summary>
	/// Set by EnableBorderInfluence and compared with the neighbours' values to decide which shared
	/// edges show a border.
	/// </summary>
	public Civilization civilization;
	public Transform MainTransform;

	/// <summary>
	/// The instantiated prefab currently shown; ApplyTexture destroys and replaces it.
	/// </summary>
	public GameObject CurrentTexture;

	public HexTexturesStorer texturesStorer;
	/// <summary>
	/// Filled by BorderInsert from Start, each field pointing to one of the six child Border
	/// objects.
	/// </summary>
	public Border borderRight;
	public Border borderLeftUp;
	public Border borderRightUp;
	public Border borderLeft;
	public Border borderLeftDown;
	public Border borderRightDown;
	#endregion Variables


	public bool IsSelected { get; set; }

	public bool IsGlowing { get; set; }


	/// <summary>
	/// Takes prefabs from MapBuilder's plainTextures rather than the texturesStorer field. A tile
	/// without a road gets the roadless prefab unrotated, and a tile with one goes through
	/// CalculateRoad.
	/// </summary>
	public void RefreshTexture()
	{
		Debug.Log("HasRoad: " + hasRoad.ToString());
		
		HexTexturesStorer textures = MapBuilder.mapbuilder.plainTextures;
		if (hasRoad)
		{
			CalculateRoad(textures.texturesWithRoad);
		}
		else
			StartCoroutine(ApplyTexture(textures.textureWithoutRoad,0));
	}

	/// <summary>
	/// Chooses a road prefab and a Y rotation from which of the six neighbours also have roads.
	/// Index 0 is a road with no road neighbour, 1 a dead end and the last entry a full junction;
	/// two to five roads are reduced to a five-bit pattern that selects the other entries.
	/// </summary>
	public void CalculateRoad(List<GameObject> textures)
	{
		HexGrid grid = HexGrid.grid;

		Dictionary<Direction, Hex> hexRoadDict = new Dictionary<Direction, Hex>();
		// Order matters: positions run clockwise from East, and the code also casts Direction
		// values to int and uses them as positions in this list.
		List<Direction> allDirections = new List<Direction>
		{
			Direction.East,
			Direction.SouthEast,
			Direction.SouthWest,
			Direction.West,
			Direction.NorthWest,
			Direction.NorthEast,
		};

		foreach (Direction direction in allDirections)
		{
			// Queried one direction at a time so the dictionary records which side each road
			// neighbour lies on; off-map directions return an empty list and are skipped.
			List<Vector3Int> neighboors = grid.GetNeighboursFor(hexCoords, new List<Direction> { direction });

			if(neighboors.Count == 1)
			{
				Hex neighboor = grid.GetTileAt(neighboors[0]);
				if(neighboor != null && neighboor.hasRoad)
					hexRoadDict.Add(direction, neighboor);
			}
		}

		if (hexRoadDict.Count == 0)
		{
			StartCoroutine(ApplyTexture(textures[0],0));
		}
		else if(hexRoadDict.Count == 1)
		{
			// Single road neighbour: the dead-end piece is turned by the opposite slot times 60
			// degrees, e.g. a Direction value of 1 gives ((1+3)%6)*60 = 240.
			int rotation = (((((int)hexRoadDict.Keys.First()) + 3) % 6) * 60);
			StartCoroutine(ApplyTexture(textures[1], rotation));
		}
		else if(hexRoadDict.Count == 6)
		{
			StartCoroutine(ApplyTexture(textures.Last(),0));
		}
		else
		{
			// Steps backwards from position 0 (0, 5, 4, ...) until it sits on a road side; with at
			// least two roads this always stops.
			int index = 0;
			// On cherche le premier index issue d'un toit adjacent à une route
			while (!hexRoadDict.ContainsKey(allDirections[index])){
				// On démarre ici à 5 pour ne pas avoir à ajouter 5 avant le modulo 6
				index = ((index + 5) % 6);
			}
			int length = 0;
			int maxLength = 0;
			// Always overwritten here, since with two to five roads at least one roadless run has
			// length above zero.
			Direction startIndex = Direction.West;
			// Goes once round the ring from that road, counting runs of roadless sides; startIndex
			// becomes the road that closes the longest run, and on ties the first one, since only
			// a strictly longer run replaces it. Starting on a road lets a run that wraps past
			// position 5 count as one run. Example: roads at positions 0 and 3 give two runs of
			// length 2, and startIndex stays West, the road at position 3.
			for (int i = 0; i < 6; i++)
			{
				index = ((index + 1) % 6);
				if(!hexRoadDict.ContainsKey(allDirections[index]))
					length++;
				else
				{
					if (length > maxLength)
					{
						maxLength = length;
						startIndex = allDirections[index];
					}
					length = 0;
				}
			}
			index = (int)startIndex;

			// Reads the six sides backwards from position (int)startIndex, so after the first
			// character the longest roadless run comes first and gives the high-order zeros. Roads
			// at positions 0 and 3, read from 3, give 100100.
			string roadPattern = "";
			for (int i = 0; i < 6; i++)
			{
				roadPattern += hexRoadDict.ContainsKey(allDirections[index]) ? '1' : '0';
				index = ((index + 5) % 6);
			}

			// On enlève le premier caractère
			int textureValue = Convert.ToInt32(roadPattern.Substring(1),2);

			// Five bits remain, so 100100 becomes 00100 = 4, which selects textures[5]. Values up
			// to 7 map straight to index value+1, and value 6 is turned a further 180 degrees.
			if(textureValue <= 7)
			{
				// The C# remainder keeps the sign of the left operand, so a startIndex below 3
				// gives a negative angle, e.g. ((1-3)%6)*60 = -120, which Quaternion.Euler treats
				// like 240.
				int rotation = (((int)startIndex - 3) % 6) * 60;
				if (textureValue == 6)
				{
					rotation = rotation + 180;
				}
				StartCoroutine(ApplyTexture(textures[textureValue+1], rotation));
			}
			else
			{
				// Larger patterns each have their own prefab and rotation offset; other values
				// start no coroutine and leave the current prefab in place.
				switch (textureValue)
				{
					case 10:
						StartCoroutine(ApplyTexture(textures[9], (((int)startIndex - 3) % 6) * 60));
						break;
					case 11:
						StartCoroutine(ApplyTexture(textures[10], (((int)startIndex - 3) % 6) * 60));
						break;
					case 13:
						StartCoroutine(ApplyTexture(textures[11], (((int)startIndex - 3) % 6) * 60));
						break;
					case 14:
						StartCoroutine(ApplyTexture(textures[12], (((int)startIndex - 1) % 6) * 60));
						break;
					case 15:
						StartCoroutine(ApplyTexture(textures[13], (((int)startIndex - 4) % 6) * 60));
						break;
					default:
						break;
				}
			}
		}
	}

	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so the loop yields until the destroyed
	/// object compares equal to null before the replacement is instantiated under MainTransform.
	/// </summary>
	public IEnumerator ApplyTexture(GameObject texture, int rotation)
	{
		Destroy(CurrentTexture);

		while (CurrentTexture != null)
		{
			yield return null;
		}

		CurrentTexture = Instantiate(texture,MainTransform);

		// Sets the world rotation around Y only, using the angle from CalculateRoad.
		CurrentTexture.transform.rotation = Quaternion.Euler(new Vector3(0,rotation,0));
		// Run last, once the new prefab is in place under this tile.
		highlight.PrepareMaterialDictionaries();
	}

	/// <summary>
	/// World position from hexCoords alone, independent of where the transform actually is.
	/// </summary>
	public Vector3 getPosition()
	{
		return ConvertOffsetToPosition(hexCoords);
	}

	/// <summary>
	/// Argument order is right, left-up, right-up, left, left-down, right-down, and Start passes
	/// the matching objects in that order.
	/// </summary>
	public void BorderInsert(Border br, Border blu, Border bru,Border bl, Border bld, Border brd)
	{
		borderRight = br;
		borderLeftUp = blu;
		borderRightUp = bru;
		borderLeft = bl;
		borderLeftDown = bld;
		borderRightDown = brd;
	}
	public bool IsObstacle()
	{
		return hexType == HexType.Obstacle;
	}


	#region GameMethods
	/// <summary>
	/// Forwards Unity's per-frame call to the ICanBeSelected Update through the interface cast.
	/// </summary>
	void Update()
	{
		((ICanBeSelected)this).Update();
	}
	/// <summary>
	/// Replaces any serialized highlight with the GlowHighlight on this object. Awake runs before
	/// any Start, so the field is set before HexGrid's Start triggers ApplyTexture.
	/// </summary>
	void Awake()
	{
		highlight = GetComponent<GlowHighlight>();
	}

	/// <summary>
	/// Spawns six Border copies around the tile centre at height 1. Left and right sit 0.98 away on
	/// x, and the diagonals sit at (±0.49, ±0.85), also about 0.98 from the centre and turned ±60
	/// degrees. Each copy is linked back to this tile, parented to it, stored through BorderInsert
	/// and then hidden until EnableBorderInfluence shows it.
	/// </summary>
	void Start()
	{
		float x = getPosition().x;
		float y = getPosition().z;
		GameObject bd = Instantiate(baseBorder, new Vector3(x + 0.98f,1f,y),Quaternion.identity);
		bd.GetComponent<Border>().myHex = this;
		bd.name = "border Right";
		// SetParent keeps the world position by default, so the offsets above stay in world space.
		bd.transform.SetParent(this.transform);
		GameObject bg = Instantiate(baseBorder, new Vector3(x - 0.98f,1f,y),Quaternion.identity);
		bg.GetComponent<Border>().myHex = this;
		bg.name = "border Left";
		bg.transform.SetParent(this.transform);
		GameObject bgd = Instantiate(baseBorder, new Vector3(x - 0.49f,1f,y-0.85f),Quaternion.Euler(new Vector3(0,-60,0)));
		bgd.GetComponent<Border>().myHex = this;
		bgd.name = "border Left down";
		bgd.transform.SetParent(this.transform);
		GameObject bdd = Instantiate(baseBorder, new Vector3(x + 0.49f,1f,y-0.85f),Quaternion.Euler(new Vector3(0,+60,0)));
		bdd.GetComponent<Border>().myHex = this;
		bdd.name = "border Rigth down";
		bdd.transform.SetParent(this.transform);
		GameObject bgu = Instantiate(baseBorder, new Vector3(x - 0.49f,1f,y + 0.85f),Quaternion.Euler(new Vector3(0,+60,0)));
		bgu.GetComponent<Border>().myHex = this;
		bgu.name = "border left up";
		bgu.transform.SetParent(this.transform);
		GameObject bdu = Instantiate(baseBorder, new Vector3(x + 0.49f,1f,y + 0.85f),Quaternion.Euler(new Vector3(0,-60,0)));
		bdu.GetComponent<Border>().myHex = this;
		bdu.name = "border Right Up";
		bdu.transform.SetParent(this.transform);
		BorderInsert(bd.GetComponent<Border>(),bgu.GetComponent<Border>(),bdu.GetComponent<Border>(),bg.GetComponent<Border>(),bgd.GetComponent<Border>(),bdd.GetComponent<Border>() );
		bd.SetActive(false);
		bg.SetActive(false);
		bgd.SetActive(false);
		bdd.SetActive(false);
		bgu.SetActive(false);
		bdu.SetActive(false);
	}
	#endregion GameMethods


	#region IcanBeSelectableImplementation
	public void Select()
	{
		EnableHightLightGreen();
	}

	public void Deselect()
	{
		DisableHighlightGreen();
	}

	/// <summary>
	/// Green glow passes the highlight's default material dictionaries and colour to ToggleGlow,
	/// while the red pair below passes the red ones.
	/// </summary>
	public void EnableHightLightGreen()
	{
		this.highlight.ToggleGlow(true, this.highlight.originalMaterialDictionnary, this.highlight.glowMaterialDictionnary, this.highlight.originalGlowColor);
	}

	public void DisableHighlightGreen()
	{
		highlight.ToggleGlow(false, this.highlight.originalMaterialDictionnary, this.highlight.glowMaterialDictionnary, this.highlight.originalGlowColor);
	}
	
	public void EnableHightLightRed()
	{
		this.highlight.ToggleGlow(true, this.highlight.redOriginalMaterialDictionnary, this.highlight.redGlowMaterialDictionnary, this.highlight.redOriginalGlowColor);
	}

	public void DisableHighlightRed()
	{
		highlight.ToggleGlow(false, this.highlight.redOriginalMaterialDictionnary, this.highlight.redGlowMaterialDictionnary, this.highlight.redOriginalGlowColor);
	}

	internal void ResetHighlight()
	{
		this.highlight.ResetGlowHighlight(highlight.glowMaterialDictionnary,this.highlight.originalGlowColor);
	}

	internal void HighlightPath()
	{
		this.highlight.HighLightValidPath();
	}

	#endregion IcanBeSelectableImplementation
	/// <summary>
	/// Odd rows sit half a tile to the left. For (3,0,1), x becomes 2, then 2*2+1 = 5, with z =
	/// 1.73; for (3,0,2), x = 6 and z = 3.46. coords is a Vector3Int struct, so the decrement
	/// leaves the caller's value unchanged.
	/// </summary>
	static public Vector3 ConvertOffsetToPosition(Vector3Int coords)
	{
		// Pour placer les z en décalés :
		// On décale les types des colonnes impaires pour que l'axe des abscisses se trouve sur les diagonales des hexagones
		// Sinon l'axe des abscisses passe par l'angle supérieur des hexagones qui sont associés aux colonnes impaires
		if (coords.z % 2 == 1)
		{
			coords[0]--;
		}

		// On place et on décale les deux axes à distance egale.
		// X -> 2 - angle depuis lequel se fait la distance à droite ou à gauche
		// Y -> 1 - angle depuis lequel se fait la distance au dessus ou en dessous
		// Ceci est suite à l'assemblage des textures. (Le Y est basé sur les textures à l'air,
		// le x sur les textures de route).
		float x = coords[0] * Hex.xOffset;
		float y = (coords[1] * Hex.yOffset);
		float z = (coords[2] * Hex.zOffset);
		
		if (coords.z % 2 == 1)
		{
			x = x + (Hex.xOffset/2);
		}
		 
		return new Vector3(x, y, z);
	}

	#region Border Management
	/// <summary>
	/// Claims this tile for civOwner and sets border visibility on each of its six sides. Each
	/// slot's offset is this tile minus the neighbour, the negated HexGrid offset for the row's
	/// parity, so slots 0 to 5 are the neighbours to the SouthEast, SouthWest, West, NorthWest,
	/// NorthEast and East.
	/// </summary>
	public void EnableBorderInfluence(Civilization civOwner)
	{
		civilization = civOwner;
		HexGrid grid = HexGrid.grid;
		Vector3Int Bd;
		Vector3Int Bdd;
		Vector3Int Bu;
		Vector3Int Bgu;
		Vector3Int Bgd;
		Vector3Int Bg;
		// Even rows: e.g. slot 0, (-1,0,1), is a neighbour at +(1,0,-1), which is HexGrid's even
		// SouthEast.
		if(hexCoords[2] % 2 == 0)
		{
			Bg = new Vector3Int(-1,0,1);
			Bgu = new Vector3Int(0,0,1);
			Bu = new Vector3Int(1,0,0);
			Bdd = new Vector3Int(0,0,-1);
			Bd = new Vector3Int(-1,0,-1);
			Bgd = new Vector3Int(-1,0,0);
		}
		else
		{
			Bg = new Vector3Int(0,0,1);
			Bgu = new Vector3Int(1,0,1);
			Bu = new Vector3Int(1,0,0);
			Bdd = new Vector3Int(1,0,-1);
			Bd = new Vector3Int(0,0,-1);
			Bgd = new Vector3Int(-1,0,0);
		}
		// Marks which slots hold a tile; slots left false are map edges and are handled after the
		// loop.
		bool[] listeOccup = new bool[6];

		// Only existing tiles come back, so GetTileAt below finds a tile for every entry; this is
		// HexGrid's cached list.
		List<Vector3Int> neighboors = grid.GetNeighboursFor(hexCoords, new List<Direction> {Direction.All});
		foreach (Vector3Int neighboorCoord in neighboors)
		{
			Vector3Int neighboorValue = hexCoords - neighboorCoord;
			// Compared later against thresholds such as 0.1 and 1.1, which amounts to matching 0
			// to 5 exactly.
			float neighboorIndex = 0;
			if (neighboorValue == Bg)
			{
				listeOccup[0] = true;
				neighboorIndex = 0;
			}
			else if (neighboorValue == Bgu)
			{
				listeOccup[1] = true;
				neighboorIndex = 1;
			}
			else if (neighboorValue == Bu)
			{
				listeOccup[2] = true;
				neighboorIndex = 2;
			}
			else if (neighboorValue == Bdd)
			{
				listeOccup[3] = true;
				neighboorIndex = 3;
			}
			else if (neighboorValue == Bd)
			{
				listeOccup[4] = true;
				neighboorIndex = 4;
			}
			else if (neighboorValue == Bgd)
			{
				listeOccup[5] = true;
				neighboorIndex = 5;
			}

			Hex neighboor = grid.GetTileAt(neighboorCoord);
			// Same owner: the shared edge gets no border, so both this side and the neighbour's
			// facing side are hidden, e.g. slot 0 pairs this tile's right-down border with the
			// neighbour's left-up one.
			if (neighboor.civilization != null && civilization == neighboor.civilization)
			{
				if(neighboorIndex < 2.1f)
				{
					if(neighboorIndex < 0.1f)
					{
						borderRightDown.gameObject.SetActive(false);
						neighboor.borderLeftUp.gameObject.SetActive(false);
					}
					else if(neighboorIndex < 1.1f)
					{
						borderLeftDown.gameObject.SetActive(false);
						neighboor.borderRightUp.gameObject.SetActive(false);
					}
					else
					{
						borderLeft.gameObject.SetActive(false);
						neighboor.borderRight.gameObject.SetActive(false);
					}
				}
				else if(neighboorIndex < 4.1f)
				{
					if(neighboorIndex < 3.1f)
					{
						borderLeftUp.gameObject.SetActive(false);
						neighboor.borderRightDown.gameObject.SetActive(false);
					}
					else
					{
						borderRightUp.gameObject.SetActive(false);
						neighboor.borderLeftDown.gameObject.SetActive(false);
					}
				}
				else if(neighboorIndex < 5.1f)
				{
					borderRight.gameObject.SetActive(false);
					neighboor.borderLeft.gameObject.SetActive(false);
				}
			}
			else if(neighboor.civilization == null || civilization != neighboor.civilization)
			{
				// Different or no owner: this side is coloured and shown. The neighbour's facing
				// side is shown too when another civilization owns it, and left alone when the
				// neighbour is unowned.
				if(neighboorIndex < 2.1f)
				{
					if(neighboorIndex < 0.1f)
					{
						borderRightDown.BorderColor();
						borderRightDown.gameObject.SetActive(true);
						if(neighboor.civilization != null)
						{
							neighboor.borderLeftUp.BorderColor();
							neighboor.borderLeftUp.gameObject.SetActive(true);
						}
					}
					else if(neighboorIndex < 1.1f)
					{
						borderLeftDown.BorderColor();
						borderLeftDown.gameObject.SetActive(true);
						if(neighboor.civilization != null)
						{
							neighboor.borderRightUp.BorderColor();
							neighboor.borderRightUp.gameObject.SetActive(true);
						}
					}
					else
					{
						borderLeft.BorderColor();
						borderLeft.gameObject.SetActive(true);
						if(neighboor.civilization != null)
						{
							neighboor.borderRight.BorderColor();
							neighboor.borderRight.gameObject.SetActive(true);
						}
					}
				}
				else if(neighboorIndex < 4.1f)
				{
					if(neighboorIndex < 3.1f)
					{
						borderLeftUp.BorderColor();
						borderLeftUp.gameObject.SetActive(true);
						if(neighboor.civilization != null)
						{
							neighboor.borderRightDown.BorderColor();
							neighboor.borderRightDown.gameObject.SetActive(true);
						}
					}
					else
					{
						borderRightUp.BorderColor();
						borderRightUp.gameObject.SetActive(true);
						if(neighboor.civilization != null)
						{
							neighboor.borderLeftDown.BorderColor();
							neighboor.borderLeftDown.gameObject.SetActive(true);
						}
					}
				}
				else if(neighboorIndex < 5.1f)
				{
					borderRight.BorderColor();
					borderRight.gameObject.SetActive(true);
					if(neighboor.civilization != null)
					{
						neighboor.borderLeft.BorderColor();
						neighboor.borderLeft.gameObject.SetActive(true);
				}
				}
			}
		}
		// Sides with no tile at all always show a border, using the same slot-to-border mapping as
		// above.
		float indexBorder = 0;
		foreach(bool hasNeighbour in listeOccup)
		{
			if (hasNeighbour == false)
			{
				if(indexBorder < 2.1f)
				{
					if(indexBorder < 0.1f)
					{
						borderRightDown.BorderColor();
						borderRightDown.gameObject.SetActive(true);
					}
					else if(indexBorder < 1.1f)
					{
						borderLeftDown.BorderColor();
						borderLeftDown.gameObject.SetActive(true);
					}
					else
					{
						borderLeft.BorderColor();
						borderLeft.gameObject.SetActive(true);
					}
				}
				else if(indexBorder < 4.1f)
				{
					if(indexBorder < 3.1f)
					{
						borderLeftUp.BorderColor();
						borderLeftUp.gameObject.SetActive(true);
					}
					else
					{
						borderRightUp.BorderColor();
						borderRightUp.gameObject.SetActive(true);
					}
				}
				else if(indexBorder < 5.1f)
				{
					borderRight.BorderColor();
					borderRight.gameObject.SetActive(true);
				}
			}
			indexBorder++;
		}
	}
	#endregion
}
