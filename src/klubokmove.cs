using UnityEngine;

/// <summary>
/// A piece that moves on the board, told apart by its sprite as create_dinami does. A power-up
/// (goObject 12 yarn, 14 dynamite, 15 star) flies to its cell and hands the tile there to match3.
/// A piece put into the board (13 dynamite, 19 milk) falls with the tiles and hands match3 what
/// touches it: the milk what lies one tile below it, the dynamite what lies below, left, right
/// and above, one side a frame, until it goes off and is destroyed.
/// </summary>
public class klubokmove : MonoBehaviour
{
    public GameObject cell;
    public float speed = 10;
    /// Below, left, right, above: the dynamite looks at one side a frame until it goes off.
    int side = 0;
    float[] sideX = { 0, -1, 1, 0 };
    float[] sideY = { -1, 0, 0, 1 };

    bool is_piece(GameObject[] goObject, int id)
    {
        return GetComponent<SpriteRenderer>().sprite == goObject[id].GetComponent<SpriteRenderer>().sprite;
    }

    void Update()
    {
        match3 game = Global.match3game.GetComponent<match3>();
        bool dynamite = is_piece(game.goObject, 13);
        if (dynamite || is_piece(game.goObject, 19))
        {
            float tile = GetComponent<CircleCollider2D>().radius * 2;
            int look = 0;
            if (dynamite)
            {
                look = side;
                side = (side + 1) % 4;
            }
            RaycastHit2D hit = Physics2D.Raycast(new Vector2(transform.position.x + sideX[look] * tile, transform.position.y + sideY[look] * tile), Vector2.zero);
            if (hit)
            {
                cell = hit.transform.gameObject;
            }
            else
            {
                cell = null;
            }
            if (dynamite)
            {
                game.dinamit_boom(cell, gameObject);
            }
            else
            {
                game.milk_gameover(cell, gameObject);
            }
            return;
        }
        if (!cell) return;
        transform.position = Vector3.MoveTowards(transform.position, cell.transform.position, speed * Time.deltaTime);
        if (Vector2.Distance(transform.position, cell.transform.position) > 0.01f) return;
        GameObject over = cell.GetComponent<zonaover>().cell;
        if (is_piece(game.goObject, 14))
        {
            game.create_dinami(over, 13);
        }
        else if (over && over.tag == "Ball")
        {
            if (is_piece(game.goObject, 12))
            {
                game.destroy_klubok(over);
            }
            else
            {
                game.destroy_star(over);
            }
        }
        Destroy(gameObject);
    }
}
