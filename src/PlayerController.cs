/*
 * Spawns the player's plane and an optional AI wingman, turns one-finger drags into movement held
 * inside the camera view, and passes the plane's events on to the health slider, the gold tally
 * and the game controller. StartGame builds both planes from pooled prefabs and tweens them to
 * their start points. Only when the player's tween ends does it set `player`, start firing and
 * start the scene controller. Until then Update ignores input on the first run. OnGameFinish
 * removes the event handlers, stops fire and sets gameEnded, which freezes input and clamping
 * until RegeneratePlayer's tween clears it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour {

	/// <summary>
	/// -1 means "use the saved selected airplane"; GeneratePlayer then keeps that index, so a
	/// regenerated plane is the same model.
	/// </summary>
	public int playerIndex = -1;
	public int playerLevel = -1;
	public float speedMoving = 3;
    public GameController gameController;
	public Vector3 startPosition;
    /// <summary>
    /// Used by the player when a wingman exists; the wingman takes the x-mirrored point, e.g. (1.5,
    /// -3, 0) puts it at (-1.5, -3, 0).
    /// </summary>
    public Vector3 startPositionWithAI;
    public Slider healthSlider;
    public GameObject alert;
    public ProgressButton skillButton;
    public GameObject bombEff;

    [HideInInspector]
    public Player player;
    /// <summary>
    /// Null unless the support pre-item was applied; every use checks for null first.
    /// </summary>
    private Player AI;
    [HideInInspector]
    public int goldCollected;
    /// <summary>
    /// Screen position of the last handled touch, the reference point for the next drag delta.
    /// </summary>
    private Vector3 currentMousePos;
    /// <summary>
    /// Corners of the view in world space, pulled in by 0.5 on each axis so the plane's center
    /// stays half a unit inside every edge.
    /// </summary>
    private Vector3 bottomLeft;
    private Vector3 topRight;
    private bool gameEnded;
    /// <summary>
    /// Last bullet count the plane reported; GeneratePlayer passes it on so a regenerated plane
    /// keeps its gun level.
    /// </summary>
    private int upgradeCount;

    private void Awake() {
        if (skillButton != null) {
            skillButton.gameObject.SetActive(PlayerPrefsManager.appliedPreItemSkill > 0);
        }
        // Using the camera's distance from z = 0 as depth makes the viewport corners land on the
        // play plane; Update clamps only x and y.
        float cameraDistance = Mathf.Abs(Camera.main.transform.position.z);
        bottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, cameraDistance)) + 0.5f*Vector3.one;
        topRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, cameraDistance)) - 0.5f*Vector3.one;
    }

    public void StartGame() {
        Player plane = GeneratePlayer();
        AI = GenerateAI();
        Vector3 startPos = startPosition;
        if (AI != null) {
            startPos = startPositionWithAI;
            // Restart plays each tween from its start; the wingman opens fire only once it
            // arrives.
            AI.transform.DOMove(Vector3.Scale(startPositionWithAI, new Vector3(-1, 1, 1)), 2).OnComplete(() => {
                AI.Fire();
            }).Restart();
        }
        // `player` is assigned in the callback, so input and clamping start only after the plane
        // reaches its start point.
        plane.transform.DOMove(startPos, 2).OnComplete(() => {
            player = plane;
            player.Fire();
            gameController.sceneController.StartGame();
        }).Restart();
    }

    private Player GeneratePlayer() {
        if (playerIndex == -1) {
            playerIndex = PlayerPrefsManager.selectedAirplane;
        }
        PlayerPlane planeData = DataManager.Instance.playerPlanes[playerIndex];
        PlaneSpec data = PlayerPrefsManager.playerPlaneDataList[playerIndex];
        Player plane = planeData.planePrefab.GetPooledInstance<Player>();
        // These handlers are removed in OnGameFinish; each regenerated plane subscribes again
        // here.
        plane.onKilled += OnPlayerDied;
        plane.onUpdateHealthPoint += OnPlayerUpdateHealthPoint;
        plane.onUpdateBulletCount += OnPlayerUpdateBulletCount;
        plane.onCollectGold += OnPlayerCollectGold;
        plane.transform.position = transform.position;
        plane.transform.rotation = planeData.planePrefab.transform.rotation;
        var skeletonRenderer = plane.gameObject.GetComponentInChildren<Spine.Unity.SkeletonRenderer>();
        if (skeletonRenderer!=null) {
            // Full opacity for the player, against 0.7 for the wingman in GenerateAI.
            skeletonRenderer.skeleton.a = 1f;
        }
        plane.airplaneType = AirplaneType.Player;
        plane.tag = "Player";
        foreach (GameObject itemHole in plane.itemHoles) {
            itemHole.SetActive(true);
        }
        // upgradeCount carries the gun level across a regeneration.
        plane.SetUpPlayer(planeData, data, upgradeCount, playerLevel);
        healthSlider.maxValue = plane.maxHealthPoint;
        healthSlider.value = plane.healthPoint;
        AIController aiController = plane.gameObject.GetComponent<AIController>(); 
        // Touch drives this plane, so its AIController is turned off; the wingman keeps its own
        // on.
        aiController.enabled = false;
        return plane;
    }

    private Player GenerateAI() {
        if (PlayerPrefsManager.appliedPreItemSupport <= 0) {
            return null;
        }
        // Random.Range with ints leaves out the upper bound, so any plane index from 0 to Length -
        // 1 can come up.
        int randomIndex = Random.Range(0,  DataManager.Instance.playerPlanes.Length);
        PlayerPlane planeData = DataManager.Instance.playerPlanes[randomIndex];
        PlaneSpec data = PlayerPrefsManager.playerPlaneDataList[randomIndex];
        Player plane = planeData.planePrefab.GetPooledInstance<Player>();
        plane.transform.position = transform.position;
        plane.transform.rotation = planeData.planePrefab.transform.rotation;
        var skeletonRenderer = plane.gameObject.GetComponentInChildren<Spine.Unity.SkeletonRenderer>();
        if (skeletonRenderer != null) {
            skeletonRenderer.skeleton.a = 0.7f;
        }
        plane.airplaneType = AirplaneType.Player;
        // The wingman gets its own tag and no event handlers, so nothing here reacts to its
        // health, gold or death.
        plane.tag = "AI";
        foreach (GameObject itemHole in plane.itemHoles) {
            itemHole.SetActive(false);
        }
        plane.SetUpPlayer(planeData, data);
        AIController aiController = plane.gameObject.GetComponent<AIController>();
        aiController.enabled = true;
        return plane;
    }

    public void RegeneratePlayer() {
        lock(this) {
            // Rebuilds only after the current plane has gone inactive; `player` must already be
            // set by StartGame.
            if (player.gameObject.activeInHierarchy) {
                return;
            }
            player = GeneratePlayer();
            player.OpenShield();
            player.transform.DOMove(startPosition, 2)
                .OnComplete(() => {
                    // Input and clamping stay frozen until the new plane reaches its start point.
                    gameEnded = false;
                    player.Fire();
                    if (AI != null) {
                        AI.Fire();
                    }
                })
                .Restart();
        }
    }

    private void Update() {
        if (Input.touchCount > 0) {
            // Only the first touch is read.
            var touch = Input.GetTouch(0);
            Vector3 touchPos = touch.position;
            if (touch.phase == TouchPhase.Began) {
                // The start point is recorded even while the plane can't move, so the first Moved
                // delta starts from where the finger landed.
                currentMousePos = touchPos;
            }
            if (player == null || !player.isVisible() || gameEnded) {
                return;
            }
            if (touch.phase == TouchPhase.Moved) {
                // Convert to world points
                Vector3 prevPosition = Camera.main.ScreenToWorldPoint(currentMousePos);
                Vector3 nextPosition = Camera.main.ScreenToWorldPoint(touchPos);

                // Add to current position
                player.transform.position += new Vector3(nextPosition.x - prevPosition.x, nextPosition.y - prevPosition.y, 0) * Time.timeScale;
                currentMousePos = touchPos;
            }
		}
        // Clamping runs every frame, with or without a touch.
        if (player == null || gameEnded) {
            return;
        }
        // E.g. with topRight.x = 2.3 a plane at x 2.6 is set back to 2.3; z is forced to 0 each
        // time.
        if (player.transform.position.x > topRight.x) {
            player.transform.position = new Vector3(topRight.x, player.transform.position.y, 0);
        }
        if (player.transform.position.x < bottomLeft.x) {
            player.transform.position = new Vector3(bottomLeft.x, player.transform.position.y, 0);
        }
        if (player.transform.position.y > topRight.y) {
            player.transform.position = new Vector3(player.transform.position.x, topRight.y, 0);
        }
        if (player.transform.position.y < bottomLeft.y) {
            player.transform.position = new Vector3(player.transform.position.x, bottomLeft.y, 0);
        }
    }

    public void LaunchBomb() {
        bombEff.SetActive(true);
        StartCoroutine(KillSequence());
        // Starts the skill button's cooldown of 60.
        skillButton.ActiveAfter(60);
    }

    private IEnumerator KillSequence() {
        // Enemies are gathered once, so those spawned later are missed; the 0.005 s wait still
        // yields at least a frame, spreading the hits out over frames.
        GameObject[] targets = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject enemy in targets) {
            yield return new WaitForSeconds(0.005f);
            Airplane plane = enemy.GetComponent<Airplane>();
            if (plane) {
                plane.Hit(float.MaxValue);
            }
        }
        // Enemy bullets are collected only after every enemy is hit, so bullets fired during the
        // loop are returned to the pool too.
        GameObject[] bullets = GameObject.FindGameObjectsWithTag("EnemyBullet");
        foreach (GameObject bullet in bullets) {
            bullet.GetComponent<PooledObject>().ReturnToPool();
        }
        GameObject[] bulletHitables = GameObject.FindGameObjectsWithTag("EnemyBulletHitable");
        foreach (GameObject bullet in bulletHitables) {
            bullet.GetComponent<PooledObject>().ReturnToPool();
        }
    }

    public void LauchSpecialSkill() {
        player.ActiveSpecialSkill();
        skillButton.ActiveAfter(60);
    }

    public void OnPlayerDied(Airplane plane) {
        if (AI != null) {
            AI.CeaseFire();
        }
        if (gameController) {
            gameController.EndGame(true);
        }            
    }

    public void OnPlayerUpdateHealthPoint(float healthPoint) {
        // Only a drop below the shown value raises the alert and resets the combo; a heal just
        // moves the slider.
        if (healthPoint<healthSlider.value) {
            alert.SetActive(true);
            gameController.ResetCombo();
        }
        healthSlider.value = healthPoint;
    }

    private void OnPlayerUpdateBulletCount(int count) {
        upgradeCount = count;
    }

    public void OnPlayerCollectGold(int gold) {
        goldCollected += gold;
    }

    public void OnGameFinish() {
        // Unity's bool check on the object also treats a destroyed plane as missing.
        if (!player) {
            return;
        }
        // Later events from this plane no longer reach the slider, gold tally or game end.
        player.onKilled -= OnPlayerDied;
        player.onUpdateHealthPoint -= OnPlayerUpdateHealthPoint;
        player.onCollectGold -= OnPlayerCollectGold;
        player.onUpdateBulletCount -= OnPlayerUpdateBulletCount;
        player.CeaseFire();
        if (AI != null) {
            AI.CeaseFire();
        }
        gameEnded = true;
    }

    public void HidePlayer(System.Action block) {
        if (AI != null) {
            // The wingman's AI is switched off so it doesn't steer against the tween.
            AI.gameObject.GetComponent<AIController>().enabled = false;
            AI.transform.DOMoveY(7, 1).SetUpdate(true).Restart();
        }
        // SetUpdate(true) makes the tweens ignore timeScale, so they run while paused; block runs
        // after the player's tween only.
        player.transform.DOMoveY(7, 1).SetUpdate(true).OnComplete(()=> {
            block();
        }).Restart();
    }

    public float RemainPercentPlayerHP() {
        if (!player) {
            return 0;
        }
        // A 0..1 ratio, e.g. 30 of 120 HP gives 0.25.
        return player.healthPoint / player.maxHealthPoint;
    }

    public void UpgradeGun() {
        player.UpgradeGun();
    }

    public void BuffHealth() {
        player.BuffHealth();
    }

    public void OpenShield() {
        player.OpenShield();
    }
}
