/*
 * A pickup crate that carries a bomb prefab in powerUp. When a living player touches it, the
 * player gets that bomb type and a stock count. When an explosion hits it, a live copy of the bomb
 * is spawned where the crate stood and the crate is destroyed. Awake reads the starting count from
 * the prefab's BombScript, and a later SetQuantity call overwrites it. Start fades the sprite in.
 * The exploded flag limits the explosion path to one run, even when several blasts reach the
 * crate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemCrateScript : AbstractExplosive
{

    public GameObject powerUp;
    GameObject bombDroppedUponExploding;
    CrateTextScript crateText;
    BombScript bomb;
    public AudioClip pickUpSFX;
    public Sprite mysteryCrateSprite;
    SpriteRenderer sprite;
    /// <summary>
    /// Stock handed to the player on pickup. It starts as the prefab bomb's set size from Awake.
    /// </summary>
    int quantity;
    /// <summary>
    /// Alpha added per second by FadeIn, so a crate that starts fully transparent is opaque after
    /// about 0.4 seconds.
    /// </summary>
    float fadeRate = 2.5f;
    bool exploded = false;

	void Awake ()
    {
        sprite = GetComponent<SpriteRenderer>();

        if (powerUp.GetComponent<BombScript>())
        {
            bomb = powerUp.GetComponent<BombScript>();
        }
        // may cause problems if it has no bomb script

        crateText = GetComponentInChildren<CrateTextScript>();
        quantity = bomb.GetSetSize();
	}

    void Start()
    {
        StartCoroutine(FadeIn());
    }

    public void SetQuantity(int num)
    {
        quantity = num;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<PlayerController>() && other.GetComponent<PlayerController>().IsAlive())
        {
            other.GetComponent<PlayerController>().SetSpecialStock(quantity);
            other.GetComponent<PlayerController>().SetSpecialType(powerUp);
            // The text is unparented before the crate is destroyed, because destroying a
            // GameObject also destroys its children.
            crateText.transform.parent = null;
            crateText.Activate();
            AudioSource.PlayClipAtPoint(pickUpSFX, Camera.main.transform.position, 0.5f);

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Parameterless form for callers that only need the crate to burst. The override never reads
    /// the direction or the damage.
    /// </summary>
    public void TakeExplosionDamage()
    {
        TakeExplosionDamage(Vector2.zero, 0);
    }

    // From AbstractExplosive
    public override void TakeExplosionDamage(Vector2 dir, int dmg, BombScript explosionSource = null)
    {
        if (!exploded)
        {
            exploded = true;
            // Cook and then Drop are called on the copy in that order, straight after it is
            // spawned at the crate's position and rotation.
            bombDroppedUponExploding = Instantiate(powerUp, transform.position, transform.rotation);
            bombDroppedUponExploding.GetComponent<BombScript>().Cook();
            bombDroppedUponExploding.GetComponent<BombScript>().Drop();
            // Sticky and missile variants get their thrower-related flags turned on. A missile
            // copy also gets a gravity scale of 1 on its Rigidbody2D.
            if (bombDroppedUponExploding.GetComponent<StickyBombScript>())
            {
                bombDroppedUponExploding.GetComponent<StickyBombScript>().SetCanStickToThrower(true);
            }
            else if (bombDroppedUponExploding.GetComponent<MissileScript>())
            {
                bombDroppedUponExploding.GetComponent<MissileScript>().SetCanHitThrower(true);
                bombDroppedUponExploding.GetComponent<MissileScript>().GetComponent<Rigidbody2D>().gravityScale = 1;
            }

            Kill();
        }
    }

    public BombScript GetBombScript()
    {
        return bomb;
    }

    public void Kill()
    {
        Destroy(gameObject);
    }

    public bool IsExploded()
    {
        return exploded;
    }

    /// <summary>
    /// Reads from the prefab rather than the cached bomb field. It logs an error and returns -1
    /// when the prefab has no BombScript.
    /// </summary>
    public int GetBombSetSize()
    {
        if (!powerUp.GetComponent<BombScript>())
        {
            Debug.LogError("powerUp (bomb) not set for ItemCrate");
            return -1;
        }

        return powerUp.GetComponent<BombScript>().GetSetSize();
    }

    /// <summary>
    /// The renderer is enabled in both cases, and the mystery sprite replaces the current one only
    /// when mystery is true.
    /// </summary>
    public void PrepareSprite(bool mystery)
    {
        if (mystery)
        {
            GetComponent<SpriteRenderer>().sprite = mysteryCrateSprite;
        }

        GetComponent<SpriteRenderer>().enabled = true;
    }

    /// <summary>
    /// Adds fadeRate * deltaTime to alpha once per frame and stops once alpha is at least 1, so the
    /// final step can carry alpha slightly past 1.
    /// </summary>
    IEnumerator FadeIn()
    {
        while (sprite.color.a < 1f)
        {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a + (fadeRate * Time.deltaTime));
            yield return null;
        }
    }
}
