using UnityEngine;
using System.Collections.Generic;

namespace Game.TileMapping.Unity {

	/// <summary>
	/// The level's tile grid, on the map's "Tilemap" child. Points are in tile coordinates: a point
	/// times (TileWidth, TileHeight) is its world position.
	/// </summary>
	public class TileMap : MonoBehaviour {

		public int Columns;
		public int Rows;
		public float TileWidth = 16f;
		public float TileHeight = 16f;

		public GameObject portalToSpawn;
		public List<Vector2> portalPoints = new List<Vector2>();
		public List<Vector2> weaponSpawnPoints = new List<Vector2>();
		public List<Vector2> waypoints = new List<Vector2>();
	}
}
