/*
 * Moving line used by pooled spawning. SpawnMe places it at x 0 just above y 100, and Update
 * shifts it by speed per 60 fps frame. Once its top edge is below -100 it returns to its pool, or
 * is destroyed if it has none.
 */
using UnityEngine;

public class LineMove : MonoBehaviour 
{
	public Bounds customBound;
	protected SpriteRenderer _renderer;
	public float speed{get;set;}

	void Awake()
	{
		_renderer = GetComponent<SpriteRenderer>();
	}

	public virtual void SpawnMe(float _speed)
	{
		speed = _speed;
		transform.position = new Vector3(0,100+GetBound().size.y/2,0);
	}

	public virtual void ReturnToPool()
	{
		PrefabRef pr = GetComponent<PrefabRef>();
		if(pr != null)
		{
			pr.pool.AddToPool(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void Update () 
    {
        if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play)
            return;

		Vector3 pos = transform.position;
		pos.y += speed*Time.deltaTime*60;
		transform.position = pos;
		// The line spawns above this height, so it is only removed when speed is negative.
		if(pos.y + GetBound().size.y/2 < -100)
		{
			ReturnToPool();
		}
	}

	public virtual Bounds GetBound()
	{
		if(_renderer != null)
			return _renderer.bounds;
		else
			return customBound;
	}

}
