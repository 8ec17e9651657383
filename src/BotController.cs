/*
 * Drives an enemy bot with a small state machine: it chases the player over a NavMesh, attacks
 * once a forward raycast reaches the player, and randomly drops back to chasing. The
 * GameController's shared bot count is raised in Start and lowered when the bot is despawned for
 * distance or when Death runs. Death rewards the player through DeathAction and swaps the bot for
 * a ragdoll.
 */
using UnityEngine;


public class BotController : MonoBehaviour {

	public int health;

	private Transform player;
    /// <summary>
    /// Added to the player's position to give the chase destination, and rerolled every 80 frames
    /// to within 3 units on X and Z.
    /// </summary>
    private Vector3 targetOffset;
	private NavMeshAgent agent;
	/// <summary>
	/// Read each frame in Update: 0 chases, 1 attacks, and 2 becomes 1 on the next frame.
	/// </summary>
	public int state = 0;
	public WeaponController weapons;

    public GameObject[] weaponsMesh;

    public GameObject coin;

    public Animation anim;
    public Animator animator;

    public GameObject BotRagDoll;

    public GameObject sndDeath;
    public int botID;

    public Material[] Shaders;
    public SkinnedMeshRenderer meshObj;

    int weaponIndex = 0;
    public bool isActive = true;

	void Start () 
    {
        
        GameObject.Find("GameController").GetComponent<GameController>().botNum++;
		player = GameObject.Find("FPSController").transform;
		agent = GetComponent<NavMeshAgent>();
        targetOffset = Vector3.zero;
        state = 0;
        weaponIndex = 0;

    }

	void Update () 
    {
        // Once Death clears isActive, nothing below runs, including the distance despawn.
        if(isActive)
        {
		//run to player
        if (state == 0)
		{
            weaponsMesh[weaponIndex].SetActive(true);




            animator.Play("Run");

			if(!agent.isActiveAndEnabled)
			{
				agent.Resume();
			}
			
			if(agent.isActiveAndEnabled)
			{
                if(agent.isOnNavMesh)
                {
                    agent.SetDestination(player.position + targetOffset);
                }
				
			}
			
			
			// Both conditions gate the block: only within 15 units, and only on every 10th frame,
			// does the bot turn and cast for line of sight.
			if(Vector3.Distance(transform.position, player.position) < 15)
			if(Time.frameCount % 10 == 0)
			{
				transform.LookAt(player.position);
				// Keeping only the yaw stops the bot tilting when the player is higher or lower.
				float y = transform.rotation.eulerAngles.y;
				transform.rotation = Quaternion.Euler(new Vector3(0f, y, 0f)); //fix rotation on Y axis
				
				
				RaycastHit hit;
				Ray ray = new Ray(transform.position, transform.forward);
				if(Physics.Raycast(ray, out hit))
				{
					// Attack starts only when the first collider along the ray is tagged Player,
					// so an obstacle in between keeps the bot chasing.
					if(hit.collider.tag == "Player")
					{
						state = 1;
					}		
				}	
			}
			
			if(Time.frameCount%80 == 0) //change way
			{
				//move in random way
				float move = 3f;
                // For example, random values 0.5 and -0.2 give an offset of (1.5, 0, -0.6).
                targetOffset = new Vector3(Random.Range(-1f, 1f)*move, 0f, Random.Range(-1f, 1f)*move);
			}

		}

        //attack
		if(state == 1)
		{
          
			agent.Stop();
			// Integer Random.Range excludes its upper bound, so each acting frame has a 1 in 5
			// chance to fire and a 1 in 30 chance to resume chasing.
			if(Time.frameCount % 3 == 0) //no fire if time
			{
				transform.LookAt(player.position);
				float y = transform.rotation.eulerAngles.y;
				transform.rotation = Quaternion.Euler(new Vector3(0f, y, 0f)); //fix rotation on Y axis
                if(Random.Range(0, 5) == 1)
                {
                    //fire
                    weapons.Fire();
                    weapons.ArtTo(player.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)));
                    weapons.ArtTo(player.position);

                    

                    weapons.ChangeWeaponTo(weaponIndex);

                    if(weapons.currentWeaponId == 0)
                        animator.Play("Fire_Belt");
                    if (weapons.currentWeaponId == 1)
                        animator.Play("Fire_Belt");
                    if (weapons.currentWeaponId == 3)
                        animator.Play("Fire_standing");
                }
			
				if(Random.Range(0, 30) == 1)
				{
					state = 0;
					agent.Resume();
				}
			}
		}
			
		
		
		if(state == 2)
		{
			state = 1;
		}
		
        // Every 30th frame, a bot more than 25 units away is removed and the shared count is
        // lowered to match.
        if(Time.frameCount  % 30 == 0 && Vector3.Distance(player.position, transform.position) > 25)
        {
            GameObject.Find("GameController").GetComponent<GameController>().botNum--;
            Destroy(gameObject);
        }
			
    }

	}
	
	public void Resume()
	{
	}
	
	
    public void Death()
    {
        //die
        if (Random.Range(0, 5) > 1)
        {
            // The roll above passes on 2, 3 or 4, so this check runs 3 times in 5. The sound is
            // skipped if an object with the prefab's name, or its (Clone) name, already exists.
            if (GameObject.Find(sndDeath.name) == null && GameObject.Find(sndDeath.name + "(Clone)") == null)
                Instantiate(sndDeath, transform.position, Quaternion.Euler(Vector3.zero));
            Debug.LogError("ddddddddiiiiiiiiiiiiiiiieeee");
        }
        GameObject.Find("GameController").GetComponent<GameController>().botNum--;
		isActive = false;
        DeathAction();
        animator.SetBool("Death_b", true);
        if(agent.isActiveAndEnabled)
        {
            agent.Stop();
        }

        // Faces 180 degrees in yaw with up to 5 degrees of random tilt on X and Z.
        GameObject ragdoll = (GameObject)Instantiate(BotRagDoll, transform.position, Quaternion.Euler(new Vector3(Random.Range(-5f, 5f), 180, Random.Range(-5f, 5f))));
        gameObject.SetActive(false);
        ragdoll.SetActive(true);
    }

	void DeathAction()
	{
        // Each kill adds one mission kill and 25 money before the score is refreshed.
        player.GetComponent<PlayerController>().mission_Kills++;
        player.GetComponent<PlayerController>().money += 25;
        player.GetComponent<PlayerController>().UpdateScore();
		Debug.LogWarning("kill bot");


        Debug.LogWarning("delete bot");
        // Unity defers Destroy to the end of the frame, so Death still spawns the ragdoll after
        // this call.
        Destroy(gameObject);
        
	}
	
}
