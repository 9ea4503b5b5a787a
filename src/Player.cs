/*
 * Runs the player ship: drag-to-move input, damage and health, weapon levels, timed item effects,
 * and the win, revive and lose dialogs. StartGame flies the ship in through threadAppear, which
 * hands over control and the first weapon; GetTouchDown starts the GetTouchMove coroutine, which
 * moves the ship each frame through MoveToMouse2 until GetTouchUp stops it. DecreaseDamage lowers
 * health only while isHurt is true and, at zero, opens the revive dialog while countRevival lasts
 * and the lose dialog after that; ResumeGame and ResumeGameAds respawn the ship behind a short
 * shield. ShowWin runs Escape then ShowScore, which turns the remaining health into coins. The
 * static StatusUpdate and bSupperPower are read directly by weapon scripts such as the laser.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Kept between 0 and 100 by DecreaseDamage; the revive paths reset it to 100 or 30.
    /// </summary>
    float health = 100f;
    float moveSpeed = 50f;

    /// <summary>
    /// ShipUsing picks the entry used from this array, from listMeshRenderers and from prefab_pet,
    /// and selects BoostEffect1 for 0 and BoostEffect2 otherwise.
    /// </summary>
    public Animator[] listAnimator = new Animator[2];
    public List<GameObject> ChosenShips;
    /// <summary>
    /// One inactive instance per AllWeapon prefab, parented to the ship; weapon type t maps to
    /// Weapons[t - 1], and Weapons[5] is taken as the thunder weapon.
    /// </summary>
    private GameObject[] Weapons;
    private Animator _animator;
    public List<MeshRenderer> listMeshRenderers;
    private MeshRenderer _myMeshRenderer;
    public List<GameObject> prefab_pet;
    public List<GameObject> AllWeapon = new List<GameObject>();
    private GameObject JetEffect;
    private GameObject PetObject;
    private int ShipUsing;

    /// <summary>
    /// Static so weapon scripts can read it without a reference; SupperPower holds it true for
    /// three seconds, and Start and both revive paths clear it.
    /// </summary>
    public static bool bSupperPower = false;
    IEnumerator coroutineSupperPower;

    private GameObject ThunderWeapon;
    private ThunderWeaponController m_thunder;
    private Vector3 directionmove;

    Vector3 default_distanceToFinger = new Vector3(0, 0.75f, 0);
    /// <summary>
    /// Offset added to the finger's world point to get the ship's target; MoveToMouse2 replaces it
    /// on each press and whenever the ship reaches a screen edge.
    /// </summary>
    Vector3 distanceToFinger = new Vector3(0, 0.75f, 0);

    public CapsuleCollider2D _myCollider;
    public Text txtHealth;
    public Slider healthBar;
    int WeaponType;

    float timespecialweapon = 4;
    /// <summary>
    /// Weapon level shared through a static field; UpdateWeapon raises it, the laser reads it for
    /// beam width and bullet prefab, and the revive paths use it to restore the pet and missile.
    /// </summary>
    public static int StatusUpdate;
    Transform _myTransform;

    int lastweapon;
    Vector3 mousePos;
    /// <summary>
    /// World-space point under the screen's top-right corner; MoveToMouse2 clamps the ship to plus
    /// or minus these values on each axis.
    /// </summary>
    Vector2 RangeCamera;

    //-----------------
    bool left;
    /// <summary>
    /// left and right allow a turn to start; TurnLeft or TurnRight clears both and sets both idle
    /// flags, and LeftToIdle or RightToIdle reverses that, so each turn or return runs once until
    /// the opposite call.
    /// </summary>
    bool right;
    bool righttoIdle;
    bool lefttoIdle;
    bool touchMoved;

    int iScore;

    [HideInInspector] public int goldCount;
    [HideInInspector] public int silverCount;
    [HideInInspector] public int copperCount;



    GameObject btnStartGame;
    GameObject CanvasPlayer;
    public Animator CanvasPlayerController;
    GameObject ShopNow;
    public GameObject imgCountShieldUtil;
    public GameObject imgCountBomUtil;
    public GameObject imgCountDoubleCoinUtil;
    public GameObject imgCountMagnetUtil;
    public Sprite _energy;
    public Sprite _energy_emty;
    bool bDoubleCoin;
    public bool bMagnet;
    public float RangeMagnet;
    GameObject _getEventTouchObj;
    Camera main_camera;
    GameObject warning;

    Coroutine cor_showlose;
    public GameObject particleMagnet;
    public GameObject HomingMissileWeapon;
    public GameObject Shield;
    public GameObject DialogWin;
    public GameObject DialogLose;
    public GameObject DialogRevive;
    public Text txtTotalCoinWin;
    public Text txtTotalCoinLose;
    public Text txtTotalHealth;
    public Text txtTotalScoreWin;
    public Text txtTotalScoreLose;
    public Text txtCoin;
    public Text txtScore;

    public GameObject [] Asteroids;
    public UnityEngine.UI.Image[] LevelWeapons;
    public Sprite _levelWeaponSprite;

    public GameObject AddScoreEffect;

    public ParticleSystem m_explosion;
    /// <summary>
    /// The running shield-expiry coroutine, kept so resumeShield can stop it before a new shield
    /// starts.
    /// </summary>
    IEnumerator _threatshield;

    GameObject BoostEffect;
    public GameObject BoostEffect1;
    public GameObject BoostEffect2;

    int totalGoldEnd;
    /// <summary>
    /// Index of the weapon ShowRevive found active, re-enabled on revival; if several were active,
    /// the last one wins.
    /// </summary>
    int currentWeapon;
    /// <summary>
    /// Revivals left; ShowRevive spends one, and DecreaseDamage goes to the lose dialog once it
    /// reaches zero.
    /// </summary>
    int countRevival = 1;

    IEnumerator DemoSpawnWaveAsteroid()
    {
        // Runs eight one-second steps, waits three more seconds and starts a fresh copy of itself,
        // so one cycle takes eleven seconds and repeats until stopped.
        for (int i = 0; i < 8; i++)
        {
            int index = Random.Range(0, Asteroids.Length);
            int x = Random.Range(-5, 6);

            yield return new WaitForSeconds(1);
        }

        yield return new WaitForSeconds(3);

        StartCoroutine(DemoSpawnWaveAsteroid());
    }

    // Use this for initialization
    void Start()
    {
        _myTransform = transform;
        main_camera = Camera.main;
        RangeCamera = main_camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        _animator = listAnimator[ShipUsing];
        _myMeshRenderer = listMeshRenderers[ShipUsing];
        BoostEffect = ShipUsing == 0 ? BoostEffect1 : BoostEffect2;
        btnStartGame = GameObject.Find("btnStartGame");
        ShopNow = GameObject.Find("ShopNow");
        CanvasPlayer = GameObject.Find("CanvasPlayer");
        _getEventTouchObj = GameObject.Find("GetEventTouch");
        warning = GameObject.Find("warning");
        JetEffect = GameObject.Find("JetEffect");
        Weapons = new GameObject[AllWeapon.Count];
        for (int i = 0; i < AllWeapon.Count; i++)
        {
            Weapons[i] = Instantiate<GameObject>(AllWeapon[i], transform.position, Quaternion.identity);
            Weapons[i].transform.SetParent(transform);
            Weapons[i].SetActive(false);
        }
        // Requires at least six entries in AllWeapon; m_thunder is cached for the lightning calls
        // in ChangeWeapon and SupperPower.
        ThunderWeapon = Weapons[5];
        m_thunder = ThunderWeapon.GetComponent<ThunderWeaponController>();
        bSupperPower = false;
        left = right = true;
        lefttoIdle = righttoIdle = false;
        
        // When the weapon type is 8, an extra instance of AllWeapon[7] is created at the ship's
        // centre; it is not stored in Weapons, so ChangeWeapon never turns it off.
        if (WeaponType == 8)
        {
            GameObject temp = Instantiate<GameObject>(AllWeapon[7], transform.position, Quaternion.identity);
            temp.transform.SetParent(transform);
            temp.transform.localPosition = Vector3.zero;
        }
    }

    //Click Gift
    public void AdsIncreaseCoin()
    {
        StartCoroutine(increaseBonusCoin());
    }

    /// <summary>
    /// Invoked 2.5 seconds after the win dialog opens; the two coroutines run side by side, so the
    /// shown health counts down while the coins count up, one per frame each.
    /// </summary>
    void ConvertH2C()
    {
        StartCoroutine(increaseCoin((int)health));
        StartCoroutine(decreaseHealth((int)health));
    }
    /// <summary>
    /// Counts down a copy of the value for display only; the health field itself is left unchanged.
    /// </summary>
    IEnumerator decreaseHealth(int m_health)
    {
        while (m_health > 0)
        {
            m_health--;
            txtTotalHealth.text = m_health.ToString();
            yield return null;
        }
    }

    /// <summary>
    /// Skips the count-up and sets the coins straight to the doubled total from increaseCoin.
    /// </summary>
    public void _2endx2coin()
    {
        goldCount = totalGoldEnd;
        txtTotalCoinWin.text = goldCount.ToString();
    }

   /// <summary>
   /// Counts coins up to totalGoldEnd one per frame. With 40 coins and 20 health, increaseCoin sets
   /// totalGoldEnd to 120 and stops at 60, so this adds 60 more over 60 frames; before increaseCoin
   /// has run, totalGoldEnd is 0 and the loop does nothing.
   /// </summary>
   public IEnumerator increaseBonusCoin()
    {
        while (goldCount < totalGoldEnd)
        {
            goldCount++;
            txtTotalCoinWin.text = goldCount.ToString();
            yield return null;
        }
    }

    /// <summary>
    /// Turns each health point into one coin, one per frame. The doubled total that the gift and
    /// _2endx2coin give is twice the coins the win ends with.
    /// </summary>
    IEnumerator increaseCoin(int _health)
    {
        totalGoldEnd = (goldCount + _health) * 2;
        while (_health > 0)
        {
            _health--;
            goldCount++;
            txtTotalCoinWin.text = goldCount.ToString();
            yield return null;
        }
     }

    public void ShowWin()
    {
        // A win only counts while the ship still has health.
        if (health > 0) {
            StartCoroutine(EndGame());
        }
    }

    IEnumerator EndGame()
    {
        // Yielding a nested enumerator makes Unity finish Escape before ShowScore starts.
        yield return Escape();
        yield return ShowScore();
    }

    IEnumerator Escape()
    {
        yield return new WaitForSeconds(2);
        // Control, weapons and the collider are turned off and isHurt is cleared, so nothing can
        // hit or steer the ship while it leaves.
        allowControll = false;
        for (int i = 0; i < Weapons.Length; i++)
            Weapons[i].SetActive(false);
        HomingMissileWeapon.SetActive(false);
        _myCollider.enabled = false;
        isHurt = false;
        yield return new WaitForSeconds(1);
        Vector3 target = new Vector3(_myTransform.position.x, 8, 0);
        while (Vector3.Distance(_myTransform.position, target) > 0.2f)
        {
            // Moves 0.2 world units per frame (4 × 0.05) towards y = 8; from y = -3 that takes
            // about 54 frames.
            Vector3 temp = Vector3.MoveTowards(_myTransform.position, target, 4f * 0.05f);
            _myTransform.position = temp;
            yield return temp;
        }
        yield return null;
    }

    IEnumerator ShowScore()
    {
        _getEventTouchObj.SetActive(false);
        // Time scale is forced to 1 so the Invoke below fires after 2.5 seconds of normal time.
        Time.timeScale = 1;
        txtTotalCoinWin.text = goldCount.ToString();
        txtTotalScoreWin.text = iScore.ToString();
        txtTotalHealth.text = ((int)health).ToString();
        DialogWin.SetActive(true);
        Invoke("ConvertH2C", 2.5f);
        allowControll = false;
        _myMeshRenderer.enabled = false;
        _myTransform.GetChild(1).gameObject.SetActive(false);
        // Stops every coroutine on this component, including touch movement and the chain that
        // called this one; ConvertH2C was scheduled with Invoke, which is not a coroutine, so it
        // still runs.
        StopAllCoroutines();
        // PetObject is only created once the level reaches 3, so before that this call throws and
        // the empty catch lets the method finish.
        try
        {
            PetObject.SetActive(false);
        }
        catch (System.Exception)
        {
        }
        JetEffect.SetActive(false);
        yield return null;
    }

    public void ShowRevive()
    {
        // Spends the revival before the dialog opens.
        countRevival--;
        _getEventTouchObj.SetActive(false);
        Time.timeScale = 1;
        DialogRevive.SetActive(true);
        allowControll = false;
        _myMeshRenderer.enabled = false;
        _myCollider.enabled = false;
       
        JetEffect.SetActive(false);
        // Every active weapon is hidden, and its index is saved so a revive can restore it.
        for (int i = 0; i < Weapons.Length; i++)
        {
            if(Weapons[i].activeSelf)
            {
                Weapons[i].SetActive(false);
                currentWeapon = i;
            }
        }
        HomingMissileWeapon.SetActive(false);
        try
        {
            PetObject.SetActive(false);
        }
        catch (System.Exception)
        {
        }
    }

    #region ResumeGame
    public void ResumeGame()
    {
        m_explosion.gameObject.SetActive(false);
        // Respawns at the same point threadAppear flies the ship to.
        _myTransform.position = new Vector3(0, -3, 0);
        // isHurt is set here, but resumeShield clears it again and its coroutine sets it back
        // after three seconds, so the revived ship is protected for that time.
        isHurt = true;
        bSupperPower = false;

        _getEventTouchObj.SetActive(true);
        allowControll = true;
        _myMeshRenderer.enabled = true;
        _myCollider.enabled = true;
        JetEffect.SetActive(true);
        Weapons[currentWeapon].SetActive(true);
        if (StatusUpdate >= 7 && !HomingMissileWeapon.activeSelf)
            HomingMissileWeapon.SetActive(true);
        if (StatusUpdate >= 3 && PetObject != null)
        {
            PetObject.SetActive(true);
        }

        // Reset current health
        health = 100f;
        healthBar.value = health;
        txtHealth.text = health.ToString();

        //resume shield 
        resumeShield();
    }
    /// <summary>
    /// Same as ResumeGame except the ship comes back with 30 health instead of 100.
    /// </summary>
    public void ResumeGameAds()
    {
        m_explosion.gameObject.SetActive(false);
        _myTransform.position = new Vector3(0, -3, 0);
        isHurt = true;
        bSupperPower = false;

        _getEventTouchObj.SetActive(true);
        allowControll = true;
        _myMeshRenderer.enabled = true;
        _myCollider.enabled = true;
        JetEffect.SetActive(true);
        Weapons[currentWeapon].SetActive(true);
        if (StatusUpdate >= 7 && !HomingMissileWeapon.activeSelf)
            HomingMissileWeapon.SetActive(true);
        if (StatusUpdate >= 3 && PetObject != null)
        {
            PetObject.SetActive(true);
        }

        // Reset current health
        health = 30;
        healthBar.value = health;
        txtHealth.text = health.ToString();
        //resume shield 
        resumeShield();
    }

    void resumeShield()
    {
        // Stops an earlier expiry coroutine so it cannot hide the new shield or end its protection
        // early.
        if (_threatshield != null)
        {
            StopCoroutine(_threatshield);
            Shield.SetActive(false);
        }
        isHurt = false;
        // A three-second shield; thread_return_shield splits that time between steady display and
        // blinking.
        _threatshield = thread_return_shield(3f);
        StartCoroutine(_threatshield);
        Shield.SetActive(true);
    }

    public IEnumerator delayShowLose()
    {
        // Waits for the end of the frame before showing the lose dialog.
        yield return new WaitForEndOfFrame();
        ShowLose();
    }

    public void ShowLose()
    {
        // Time scale is forced to 1 so the Invoke below fires after two seconds of normal time.
        Time.timeScale = 1;

        txtTotalCoinLose.text = goldCount.ToString();
        txtTotalScoreLose.text = iScore.ToString();
        DialogLose.SetActive(true);


        Invoke("showButtonLose", 2.0f);

    }
    void showButtonLose()
    {
    }
    #endregion

    private void ShipLeft()
    {
    }

    private void ShipRight()
    {
    }

    private void ShipIdle()
    {
    }

    private IEnumerator ShipLeftToRight()
    {
        yield break;
    }

    private IEnumerator ShipRightToLeft()
    {
        yield break;
    }

    /// <summary>
    /// Only acts if a turn set lefttoIdle; it re-arms both turn flags so the next turn can start.
    /// </summary>
    void LeftToIdle()
    {
        if (lefttoIdle)
        {
            lefttoIdle = righttoIdle = false;
            left = right = true;
            float CurTime = _animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }
    }

    void RightToIdle()
    {
        if (righttoIdle)
        {
            lefttoIdle = righttoIdle = false;
            left = right = true;
            float CurTime = _animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }
    }

    /// <summary>
    /// Only one turn starts per return to idle, because this clears both left and right until
    /// LeftToIdle or RightToIdle sets them again.
    /// </summary>
    void TurnRight()
    {
        if (right)
        {
            left = right = false;
            lefttoIdle = righttoIdle = true;

        }
    }

    void TurnLeft()
    {
        if (left)
        {
            left = right = false;
            lefttoIdle = righttoIdle = true;

        }

    }

    /// <summary>
    /// The single movement coroutine; it is stopped before each restart so two never move the ship
    /// at once.
    /// </summary>
    Coroutine coroutineGetTouch;

    public void GetTouchDown()
    {
        // Ignored while two or more fingers are down or before threadAppear has handed over
        // control.
        if (Input.touchCount < 2 && allowControll)
        {

            // Right after an item button press the ship must not jump to that finger, so the move
            // waits in CheckTouchMove until the finger drags.
            if (!useItem) {
                if (coroutineGetTouch != null)
                    StopCoroutine(coroutineGetTouch);
                coroutineGetTouch = StartCoroutine(GetTouchMove());
            }
            else {

                _checkTouchMove = StartCoroutine(CheckTouchMove());
            }
        }
    }

    /// <summary>
    /// Set by every item method; CheckTouchMove clears it once a drag starts.
    /// </summary>
    bool useItem;

    Coroutine _checkTouchMove;
    IEnumerator CheckTouchMove()
    {
        // After an item button is used, movement waits until the finger actually drags. A finger
        // lifted without a drag ends the wait, and the next press waits again.
        while (Input.touchCount > 0 && Input.GetTouch(0).phase != TouchPhase.Moved)
            yield return null;
        if (Input.touchCount == 0)
            yield break;
        if (coroutineGetTouch != null)
            StopCoroutine(coroutineGetTouch);
        coroutineGetTouch = StartCoroutine(GetTouchMove());
        useItem = false;
    }

    bool startDelay;
    float delta_t;
    public bool allowControll;
    float delaytimeTouch = 0.5f;
    float canvasPlayerPositionX;

    /// <summary>
    /// Shows CanvasPlayer again and stops movement; which idle return runs depends on which side of
    /// the last target the ship sits.
    /// </summary>
    public void GetTouchUp()
    {

        if (Input.touchCount < 2 && allowControll)
        {
            CanvasPlayer.SetActive(true);
            if (coroutineGetTouch != null)
                StopCoroutine(coroutineGetTouch);

            if (_myTransform.position.x < mousePos.x)
                RightToIdle();
            else
                LeftToIdle();
        }
    }

    /// <summary>
    /// True means DecreaseDamage applies damage; shields and the escape clear it.
    /// </summary>
    bool isHurt = true;

    /// <summary>
    /// Never ends by itself; GetTouchDown, CheckTouchMove, GetTouchUp and StopAllCoroutines are
    /// what stop it.
    /// </summary>
    public IEnumerator GetTouchMove()
    {
        while (true)
        {
            MoveToMouse2();
            yield return null;
        }
    }

    IEnumerator threadAppear()
    {
        // Starts below the screen at y = -8 and moves 0.1 units per frame to (0, -3), about 49
        // frames, before control and weapon type 1 (Weapons[0]) are switched on.
        _myTransform.position = new Vector2(0, -8);

        Vector3 target = new Vector3(0, -3, 0);
        while (Vector3.Distance(_myTransform.position, target) > 0.1f)
        {
            Vector3 temp = Vector3.MoveTowards(_myTransform.position, target, 0.1f);
            _myTransform.position = temp;
            yield return temp;
        }

        allowControll = true;
        WeaponType = 1;
        Weapons[0].SetActive(true);
    }


    public void StartGame()
    {
        ShopNow.SetActive(false);
        btnStartGame.SetActive(false);
        StartCoroutine(threadAppear());
    }

    public void UseShield()
    {
        // Marks the touch as an item use before the shield starts, so the same press does not move
        // the ship.
        useItem = true;
        resumeShield();
    }

    IEnumerator thread_return_shield(float _time)
    {
        // With _time 3 the shield stays on for 2.4 seconds, then blinks off and on every 0.1
        // seconds for the last 0.6 seconds, ends hidden, and only then makes the ship vulnerable
        // again.
        yield return new WaitForSeconds(_time - 0.6f);
        var _delay = new WaitForSeconds(0.1f);
        Shield.SetActive(false);
        yield return _delay;
        Shield.SetActive(true);
        yield return _delay;
        Shield.SetActive(false);
        yield return _delay;
        Shield.SetActive(true);
        yield return _delay;
        Shield.SetActive(false);
        yield return _delay;
        Shield.SetActive(true);
        yield return _delay;
        Shield.SetActive(false);
        isHurt = true;
    }

    public void UseMagnet()
    {
        useItem = true;
        bMagnet = true;
        particleMagnet.SetActive(true);
        // ReturnMagnet switches the effect off ten seconds later.
        Invoke("ReturnMagnet", 10f);
    }

    void ReturnMagnet()
    {
        bMagnet = false;
        particleMagnet.SetActive(false);
    }

    public void UseDoubleCoin()
    {
        useItem = true;
        bDoubleCoin = true;
        _DoubleCoinEffect.SetActive(true);
        // ReturnDoubleCoin switches the effect off ten seconds later.
        Invoke("ReturnDoubleCoin", 10f);
    }

    void ReturnDoubleCoin()
    {
        bDoubleCoin = false;
        _DoubleCoinEffect.SetActive(false);
    }
    public GameObject _DoubleCoinEffect;

    public void UseBom()
    {
        useItem = true;
        // Creates the bomb at the ship's position; its effect comes from the NuclearBom prefab.
        Instantiate<GameObject>(NuclearBom, _myTransform.position, Quaternion.identity);
    }

    #region count Utils
    void SetCountUtils(GameObject imgCount, int count)
    {
        // Fills the first count children with _energy and the rest with _energy_emty; e.g. count 2
        // over five children fills 0 and 1, and a count of 0 leaves all empty.
        for (int i = 0; i < imgCount.transform.childCount; i++)
        {
            if (i <= count - 1)
                imgCount.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().sprite = _energy;
            else
                imgCount.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().sprite = _energy_emty;
        }
    }
    #endregion
  
    public GameObject NuclearBom;
    /// <summary>
    /// Raises the level by one up to the last LevelWeapons slot: the pet comes at level 3 and the
    /// homing missile at 7, as ResumeGame restores them.
    /// </summary>
    public void UpdateWeapon()
    {
        if (StatusUpdate < LevelWeapons.Length - 1)
        {
            StatusUpdate++;
            SetStatusUpdate(StatusUpdate);
            if (StatusUpdate == 3)
                PetObject = Instantiate<GameObject>(prefab_pet[ShipUsing], _myTransform.position, Quaternion.identity);
            if (StatusUpdate == 7)
                HomingMissileWeapon.SetActive(true);
        }
    }
    #region Move Player
    void MoveToMouse()
    {
        // Same steering as MoveToMouse2, but with the stored finger offset and no clamp to the
        // screen.
        mousePos = main_camera.ScreenToWorldPoint(Input.mousePosition) + distanceToFinger;

        if (Input.GetMouseButton(0) && Time.timeScale != 0)
        {
            if (Mathf.Abs(mousePos.x - _myTransform.position.x) < 0.2f)
            {
                if (_myTransform.position.x < mousePos.x)
                    RightToIdle();
                else
                    LeftToIdle();
            }
            else if (_myTransform.position.x < mousePos.x)
            {
                TurnRight();
            }
            else
            {
                TurnLeft();
            }
            transform.position = Vector2.MoveTowards(_myTransform.position, mousePos, (Vector2.Distance(mousePos,_myTransform.position)*9f+2f) * Time.fixedDeltaTime);
        }
    }
    void MoveToMouse2()
    {
        // On a new press the offset between the ship and the finger is stored, so the ship keeps
        // its distance from the finger instead of jumping under it.
        if (Input.GetMouseButtonDown(0) && Time.timeScale != 0)
        {
            distanceToFinger = _myTransform.position - new Vector3 (main_camera.ScreenToWorldPoint(Input.mousePosition).x, main_camera.ScreenToWorldPoint(Input.mousePosition).y, 0);
        }

        mousePos = main_camera.ScreenToWorldPoint(Input.mousePosition) + distanceToFinger; 

        if (Input.GetMouseButton(0) && Time.timeScale != 0)
        {
            // Within 0.2 units horizontally the ship returns to idle instead of banking.
            if (Mathf.Abs(mousePos.x - _myTransform.position.x) < 0.2f)
            {
                if (_myTransform.position.x < mousePos.x)
                   RightToIdle();
                else
                   LeftToIdle();
            }
            else if (_myTransform.position.x < mousePos.x)
            {
                TurnRight();
            }
            else
            {
                TurnLeft();
            }
            // Step per call is (distance × 9 + 2) × Time.fixedDeltaTime: at 1 unit away and a
            // fixedDeltaTime of 0.02 the ship moves 0.22 units, so far targets close fast and near
            // ones slow down towards the fixed 2 term.
            _myTransform.position = Vector2.MoveTowards(_myTransform.position, mousePos, (Vector2.Distance(mousePos, _myTransform.position) * 9f + 2f) * Time.fixedDeltaTime);
            // Clamps the ship to the screen bounds taken from RangeCamera.
            _myTransform.position = new Vector3(Mathf.Clamp(transform.position.x, -RangeCamera.x, RangeCamera.x), Mathf.Clamp(transform.position.y, -RangeCamera.y, RangeCamera.y), 0);

            // Once the ship sits on an edge, the offset is taken again from the finger, so moving
            // the finger back moves the ship at once instead of first making up the distance
            // dragged past the edge.
            if (Mathf.Abs(_myTransform.position.x) >= RangeCamera.x || Mathf.Abs(_myTransform.position.y) >= RangeCamera.y)
            {
                distanceToFinger = _myTransform.position - new Vector3(main_camera.ScreenToWorldPoint(Input.mousePosition).x, main_camera.ScreenToWorldPoint(Input.mousePosition).y, 0);
            }
        }  
        if (Input.GetMouseButtonUp(0) && Time.timeScale != 0)
        {
            
            if (_myTransform.position.x < mousePos.x)
                RightToIdle();
            else
                LeftToIdle();
        }

    }
    #endregion

    #region SpecialWeapon
    IEnumerator TimeUsingSpecialWeapon()
    {
        // After timespecialweapon seconds (4), the weapon type number goes back to lastweapon.
        yield return new WaitForSeconds(timespecialweapon);
        WeaponType = lastweapon;
    }
    #endregion

    void ReturnWarning()
    {
        warning.SetActive(false);
    }

    void ChangeWeapon(int weaponType)
    {
        for (int i = 0; i < Weapons.Length; i++)
        {
            Weapons[i].SetActive(false);

        }
        // weaponType is 1-based, so it must lie between 1 and Weapons.Length; type 6 is
        // Weapons[5], the thunder weapon, which fires extra lightning while the boost effect is
        // on.
        Weapons[weaponType - 1].SetActive(true);

        //Sét
        if (BoostEffect.activeSelf && weaponType==6)
        {
            m_thunder.ActiveLightning(10);
        }
    }

    public void DecreaseDamage(float _damage)
    {
        if (isHurt)
        {
            health -= _damage;
            warning.SetActive(true);
            Invoke("ReturnWarning", 0.1f);
            health = Mathf.Clamp(health, 0, 100);
            // Shown health is rounded down but never to 0 while any health remains: 0.4 displays
            // as 1, and 0 appears only at death.
            int m_health = (int)health;
            if (health <= 0)
                m_health = 0;
            else if (m_health ==0)
                m_health = 1;
            txtHealth.text = m_health.ToString();
            healthBar.value = health;
            // A death uses the revival first; after that, the lose dialog opens at the end of the
            // frame through delayShowLose.
            if (health <= 0)
            {
                m_explosion.gameObject.SetActive(true);
                if (countRevival > 0)
                    ShowRevive();
                else
                    cor_showlose = StartCoroutine(delayShowLose());
            }
        }
    }
    public void AddScore(int value)
    {
        iScore += value;
        if (txtScore != null)
        {
            txtScore.text = iScore.ToString();
        }
    }
    void SetStatusUpdate(int index)
    {
        // Marks slots 0 to index as reached; e.g. index 3 marks four slots, and slots above are
        // left as they were.
        for(int i=0;i<index+1;i++)
        LevelWeapons[i].sprite = _levelWeaponSprite;
    }

    void SetStatusUpdateMax(int max)
    {
        // Shows slots 0 to max and hides the rest; e.g. max 4 shows five.
        for (int i = 0; i < LevelWeapons.Length; i++)
        {
            if (i < max+1)
                LevelWeapons[i].gameObject.SetActive (true);
            else
                LevelWeapons[i].gameObject.SetActive(false);
        }
    }

    IEnumerator SupperPower()
    {
        // For three seconds the shared flag puts weapons into super mode and the boost effect
        // shows; with the thunder weapon (type 6), the lightning is fired too.
        bSupperPower = true;
        BoostEffect.SetActive(true);

        if(WeaponType == 6)
        {
            m_thunder.ActiveLightning(10);
        }

        yield return new WaitForSeconds(3);

        BoostEffect.SetActive(false);

        bSupperPower = false;
    }

    void OnTriggerStay2D(Collider2D _collider)
    {
    }
}
