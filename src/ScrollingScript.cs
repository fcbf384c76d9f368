/*
 * Scrolls this sprite horizontally forever at scrollFactor.x units per second and wraps it to the
 * opposite side once it moves past the tile map's width.
 */
using UnityEngine;
using System.Collections;
using Game.TileMapping.Unity;

public class ScrollingScript : MonoBehaviour
{

    public Vector2 scrollFactor;

    private TileMap map;
    private float mapWidth;
    private float mapHeight;
    private SpriteRenderer spriteRenderer;
    private Sprite sprite;



    // Use this for initialization
    void Start()
    {
        map = GameObject.FindGameObjectWithTag("Map").GetComponentInChildren<TileMap>();

        // Map size in world units; for example 40 columns of 16-unit tiles gives a mapWidth of
        // 640.
        mapWidth = map.Columns * map.TileWidth;
        mapHeight = map.Rows * map.TileHeight;

        spriteRenderer = GetComponent<SpriteRenderer>();
        sprite = spriteRenderer.sprite;

        StartCoroutine(Move());
    
    }
    private IEnumerator Move()
    {

        while (true)
        {
            transform.localPosition += Vector3.right * Time.deltaTime * scrollFactor.x;

            if (scrollFactor.x < 0)
            {
                // Moving left, it wraps once position plus the sprite's local right bound passes
                // the map's left edge, jumping to x = mapWidth in world space, not offset by the
                // map's position.
                if (transform.position.x + sprite.bounds.max.x <= map.transform.position.x)
                    transform.position = new Vector2(mapWidth, transform.position.y);
            }
            if (scrollFactor.x > 0)
            {
                if (transform.position.x >= map.transform.position.x + mapWidth)
                    transform.position = new Vector2(-mapWidth, transform.position.y);

            }

            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
}
