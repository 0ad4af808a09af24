using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
#endif

/// <summary>
/// Container object for dungeon combat tile
/// </summary>
public class DungeonTile : MonoBehaviour
{
	public TileObject mTileObject { get; private set; }

	public float TileWidth = 1;
	public float TileHeight = 1;

	public float CellGridX;
	public float CellGridY = 720f;
	public float CameraYTopOffset = 0;

	[SerializeField]
	public int NumRows;

	[SerializeField]
	public int NumCols;

	public Transform SpawnLocation;
	public Transform SpawnLocationAlt;

	public bool OverrideShutoffReflectionToOff = false;

	[SerializeField]
	public bool ForcedDialoguedOnlyOnAllyTurns = true;

	[SerializeField]
	public string[] ForcedDialogueToPlayOnTurn;

	[SerializeField]
	GameObject[] SpecialObjects;

	public List<UnitCollectionTileSpawnSet> UnitSpawnCollectionsLeft = new List<UnitCollectionTileSpawnSet>();
	public List<UnitCollectionTileSpawnSet> UnitSpawnCollectionsRight = new List<UnitCollectionTileSpawnSet>();
	public List<UnitCollectionTileSpawnSet> UnitSpawnCollectionsAmbushed = new List<UnitCollectionTileSpawnSet>();
	public CombatTutorial Tutorial;
	private BoxCollider2D CombatArea;

	public Vector3 GetCombatAreaCenter()
	{
		if (CombatArea == null)
		{
			return new Vector3(TileWidth * .5f, TileHeight * .5f, 0);
		}
		return CombatArea.transform.localPosition + new Vector3(CombatArea.offset.x, CombatArea.offset.y, 0);
	}
	private void Awake()
	{
		CombatArea = gameObject.transform.Find("COMBAT_AREA").GetComponent<BoxCollider2D>();

		Transform unitSpawns = gameObject.transform.parent.Find("Layout/_DEPLOYMENT");
		UnitSpawnCollectionsLeft = new List<UnitCollectionTileSpawnSet>();
		UnitSpawnCollectionsRight = new List<UnitCollectionTileSpawnSet>();
		UnitSpawnCollectionsAmbushed = new List<UnitCollectionTileSpawnSet>();

		//Load legacy spawn locations
		if (unitSpawns == null)
		{
			UnitCollectionTileSpawnSet collection = new UnitCollectionTileSpawnSet();
			UnitTileSpawnGrouping grouping = new UnitTileSpawnGrouping();
			grouping.Positions = new List<Vector3>();
			grouping.Positions.Add(new Vector3(Random.Range(0, 1500), Random.Range(0, 1500), 0));
			grouping.Positions.Add(new Vector3(Random.Range(0, 1500), Random.Range(0, 1500), 0));
			grouping.Positions.Add(new Vector3(Random.Range(0, 1500), Random.Range(0, 1500), 0));
			grouping.Positions.Add(new Vector3(Random.Range(0, 1500), Random.Range(0, 1500), 0));
			grouping.Positions.Add(new Vector3(Random.Range(0, 1500), Random.Range(0, 1500), 0));
			collection.GoodGuys.Add(grouping);
			grouping = new UnitTileSpawnGrouping();
			grouping.Positions = new List<Vector3>();
			grouping.Positions.Add(new Vector3(Random.Range(0, 1500), Random.Range(0, 1500), 0));
			grouping.Positions.Add(new Vector3(Random.Range(0, 1500), Random.Range(0, 1500), 0));
			grouping.Positions.Add(new Vector3(Random.Range(0, 1500), Random.Range(0, 1500), 0));
			grouping.Positions.Add(new Vector3(Random.Range(0, 1500), Random.Range(0, 1500), 0));
			grouping.Positions.Add(new Vector3(Random.Range(0, 1500), Random.Range(0, 1500), 0));
			collection.Villains.Add(grouping);

			UnitSpawnCollectionsLeft.Add(collection);
			UnitSpawnCollectionsRight.Add(collection);
			UnitSpawnCollectionsAmbushed.Add(collection);
			return;
		}

		//Load new spawn locations
		Transform[] folderPositions = new Transform[3];
		folderPositions[0] = unitSpawns.Find("Left");
		folderPositions[1] = unitSpawns.Find("Standard");
		folderPositions[2] = unitSpawns.Find("Ambushed");

		for (int f = 0; f < folderPositions.Length; f++)
        {
			foreach (Transform collection in folderPositions[f])
			{
				UnitCollectionTileSpawnSet collectionSet = new UnitCollectionTileSpawnSet();

				//Need to have it active when loading it in or it will not load
				collection.gameObject.SetActive(true);
				//Load all the goodguys
				foreach (Transform group in collection.Find("Ally"))
				{
					UnitTileSpawnGrouping set = new UnitTileSpawnGrouping();
					foreach (Transform spawnPos in group)
					{
						Vector3 worldPosition = spawnPos.transform.localPosition;
						worldPosition += spawnPos.transform.parent.localPosition;
						worldPosition += spawnPos.transform.parent.parent.localPosition;
						worldPosition += spawnPos.transform.parent.parent.parent.localPosition;
						set.Positions.Add(worldPosition);
					}
					collectionSet.GoodGuys.Add(set);
				}

				//Load all the villains
				foreach (Transform group in collection.Find("Villain"))
				{
					UnitTileSpawnGrouping set = new UnitTileSpawnGrouping();
					foreach (Transform spawnPos in group)
					{
						Vector3 worldPosition = spawnPos.transform.localPosition;
						worldPosition += spawnPos.transform.parent.localPosition;
						worldPosition += spawnPos.transform.parent.parent.localPosition;
						worldPosition += spawnPos.transform.parent.parent.parent.localPosition;
						set.Positions.Add(worldPosition);
					}
					collectionSet.Villains.Add(set);
				}

				if (f == 0)
				{
					UnitSpawnCollectionsLeft.Add(collectionSet);
				}
				else if (f == 1)
				{
					UnitSpawnCollectionsRight.Add(collectionSet);
				}
				else if (f == 2)
				{
					UnitSpawnCollectionsAmbushed.Add(collectionSet);
				}
			}
		}
		unitSpawns.gameObject.SetActive(false);
	}

	public void SetTileObject(TileObject tileObj)
	{
		mTileObject = tileObj;
	}
}
