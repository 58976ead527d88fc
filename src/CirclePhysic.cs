/*
 * A zone that stays where it is placed: Generate returns itself, OnFrameUpdate skips the base
 * movement, and its sprite bounds and Rigidbody2D are available to callers.
 */
using UnityEngine;

public class CirclePhysic : GameZone
{
    public bool isCrossLine;
    private Rigidbody2D _rigidbody2D;
    private SpriteRenderer _renderer;

    private void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _rigidbody2D = GetComponent<Rigidbody2D>();
    }

    protected override GameZone Generate()
    {
        return this;
    }


    public override void OnFrameUpdate()
    {
        if (GameController.Instance.gameState != GameController.GameState.Play)
        {
            return;
        }
    }

    public Rigidbody2D GetRigidbody2D()
    {
        return _rigidbody2D;
    }

    public override Bounds GetBound()
    {
        return _renderer.bounds;
    }
}
