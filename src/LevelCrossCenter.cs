/*
 * Jump level: a block is launched back and forth across the vertical line x = 0, while lines are
 * spawned from a pool on a timer. Holding the button charges a jump angle and tints the block red,
 * and releasing launches it toward the other side. Each full crossing adds one to the score. After
 * the first press, reaching limit wins and disables the block's collider.
 */
using UnityEngine;

public class LevelCrossCenter : Level {

	public GameObject mainGameZone;
	public CrossJump jumpBlock;
	public float crossPeriod;
	public float crossSpeed;
	protected bool isTapped = false;
	public LineMove[] spawnedLine;
	protected Pools.PoolList<Pools.LineForCrossPool,LineMove> spawnedLinePools;
	public static Color jumpColor = Color.red;
	private float colorToNormalTime;

	int lastSide = -1;
	protected float jumpPower;
	protected float jumpPowerTreshold = 0.3f;
	protected float jumpSpeed = 3.0f;
	protected float maxJumpPower = 60*Mathf.Deg2Rad;

	void Start () 
    {
            Singleton<GUIController>.Instance.gameMenu.scoreText.gameObject.SetActive(true);
            Singleton<GUIController>.Instance.gameMenu.timeText.gameObject.SetActive(false);
            progress = 0;
            AddScore(0);

            spawnedLinePools = new Pools.PoolList<Pools.LineForCrossPool,LineMove>(spawnedLine,mainGameZone,2);

            Physics2D.gravity = new Vector2(0,-9.8f);

            SpawnBlocks();
	}

	public void SpawnBlocks()
	{
		if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play)
			return;

		Pools.LineForCrossPool pool = spawnedLinePools.GetRandomPoolLessChange();
		LineMove inst = pool.GetObject(mainGameZone.transform);
		inst.SpawnMe(crossSpeed);

		// Reschedules with up to 20% jitter either way, so a crossPeriod of 2 gives 1.6 to 2.4
		// seconds. Once the state leaves Play, the early return ends the loop.
		Invoke("SpawnBlocks",crossPeriod + UnityEngine.Random.Range(-0.2f*crossPeriod,0.2f*crossPeriod));
	}

	void ChangeSideAddScore()
	{
        // lastSide starts at -1, the left side. A crossing counts only when the whole sprite is
        // past zero: its left edge at or right of 0 when coming from the left, or its right edge
        // at or left of 0 when coming from the right. The side then flips.
        if(lastSide <= 0)
        {
			if(jumpBlock.transform.position.x - jumpBlock._renderer2D.bounds.size.x/2 >= 0.0f)
			{
				AddScore(1);
				lastSide = -lastSide;
			}
        }
        else
        {
			if(jumpBlock.transform.position.x + jumpBlock._renderer2D.bounds.size.x/2 <= 0.0f)
			{
				AddScore(1);
				lastSide = -lastSide;
			}
        }
	}

	public override void WinGame()
	{
		base.WinGame();
		jumpBlock.GetComponent<Collider2D>().enabled = false;
	}

    void Update()
    {
        if (Singleton<GameController>.Instance.gameState != GameController.GameState.Play)
            return;

		ChangeSideAddScore();
		if(!isFirstZoneTapped)
		{
			if(Input.GetMouseButtonDown(0))
			{
				isFirstZoneTapped = true;
			}
		}
		else
		{
			if(progress.GetValue() >= limit)
				WinGame();
		}

		if(Input.GetMouseButtonDown(0))
		{            
			if(!isTapped)
			{
				isTapped = true;
				// Starting below zero gives a short dead zone: at jumpSpeed 3 it takes 0.1 s
				// before the angle grows, so a quicker release jumps straight up. Power is capped
				// at 60 degrees, in radians.
				jumpPower = -jumpPowerTreshold;
				colorToNormalTime = 0.0f;
			}
		} 
		else if(isTapped && !Input.GetMouseButtonUp(0)) 
		{
			jumpPower += Time.deltaTime*jumpSpeed;
			if(jumpPower > maxJumpPower)
				jumpPower = maxJumpPower;
			jumpBlock._renderer2D.color = Utils.LerpColor(ref Singleton<PlayerInfo>.Instance.whiteColor,ref jumpColor,jumpPower/maxJumpPower);
		} 
		else if(Input.GetMouseButtonUp(0))
		{
			isTapped = false;
			MakeJump();
		}
		if(!isTapped)
		{
			// After release, the tint eases back to white, and the blend factor reaches 1 after
			// about 3.3 seconds.
			colorToNormalTime += Time.deltaTime*0.3f;
			if(colorToNormalTime <= 1.0f)
			{
				Color c = jumpBlock._renderer2D.color;
				jumpBlock._renderer2D.color = Utils.LerpColor(ref c,ref Singleton<PlayerInfo>.Instance.whiteColor,colorToNormalTime);
			}
		}
	}

	void MakeJump()
	{
		Vector2 force = new Vector2();
		if(jumpPower < 0) jumpPower = 0;
		float angularVelocity;
		// The angle from vertical sets the split between horizontal and vertical speed. Power 0
		// gives a = pi/2 and cos 0, a straight jump with vertical speed 200. Maximum power gives a
		// = pi/6, horizontal 300*0.75 = 225 and vertical 100. The horizontal sign points away from
		// the block's current side, and the spin has the opposite sign.
		float a = Mathf.PI/2 - jumpPower;
		force.x = Mathf.Cos(a);
		force.y = Mathf.Sin(a);
		if(jumpBlock.transform.position.x >= 0)
		{
			force.Set(-300*force.x*force.x,200*force.y);
			angularVelocity = 500;
		}
		else
		{
			force.Set(300*force.x*force.x,200*force.y);
			angularVelocity = -500;
		}
		jumpBlock._rigidbody2D.isKinematic = false;
		jumpBlock._rigidbody2D.velocity = force;
		jumpBlock._rigidbody2D.angularVelocity = angularVelocity;
	}

}
