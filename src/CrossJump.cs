/*
 * Caches its SpriteRenderer and Rigidbody2D in Awake behind read-only properties, and ends the
 * current level through LoseGame when it collides with a White-layer object while the game state
 * is Play.
 */
using UnityEngine;

public class CrossJump : MonoBehaviour
{
    public SpriteRenderer _renderer2D
    {
        get;
        private set;
    }

    public Rigidbody2D _rigidbody2D
    {
        get;
        private set;
    }


    void Awake()
    {
        _renderer2D = GetComponent<SpriteRenderer>();
        _rigidbody2D = GetComponent<Rigidbody2D>();
    }

    void OnCollisionEnter2D(Collision2D coll)
    {

        if (GameController.Instance.gameState != GameController.GameState.Play)
        {
            return;
        }

        // Touching anything on the White layer during play ends the round.
        if (coll.gameObject.layer == LayerMask.NameToLayer("White"))
        {
            if (GameController.Instance.currentLevel != null)
            {
                GameController.Instance.currentLevel.LoseGame();
            }
        }
    }
}
