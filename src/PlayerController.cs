using UnityEngine;

/// <summary>
/// Walks the player one tile at a time from its start tile while a direction is held; releasing
/// the direction stops it on the next tile.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public tk2dTileMap curMap;
    public float tileSize = 16f;
    public float speed = 64f;
    public bool canMove = true;

    private bool up, right, down, left;
    private Vector3 targetTile;

    void Awake()
    {
        targetTile = transform.position;
    }

    public void SetStartTile(Vector3 position)
    {
        transform.position = position;
        targetTile = position;
    }

    void Update()
    {
        // A new step is only taken once the previous tile has been reached.
        if (transform.position == targetTile && canMove)
        {
            if (up)
                targetTile += new Vector3(0, tileSize);
            else if (right)
                targetTile += new Vector3(tileSize, 0);
            else if (down)
                targetTile += new Vector3(0, -tileSize);
            else if (left)
                targetTile += new Vector3(-tileSize, 0);
        }
        transform.position = Vector3.MoveTowards(transform.position, targetTile, speed * Time.deltaTime);
    }

    public void UpDown() { up = true; }
    public void UpUp() { up = false; }
    public void RightDown() { right = true; }
    public void RightUp() { right = false; }
    public void DownDown() { down = true; }
    public void DownUp() { down = false; }
    public void LeftDown() { left = true; }
    public void LeftUp() { left = false; }
}
