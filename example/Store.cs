/*
 * Builds the whole store scene in code and hands back the player: the floor, shelves, nav points,
 * a camera zone and a sign, the wardrobe player, 25 shoppers, a camera rig and a Game object that
 * holds the level logic. Make leaves each root object inactive. It then gets its children and
 * components, its fields are filled, and only then is it switched on with SetActive(true), so
 * every Awake and OnEnable finds its fields already set. Positions passed for children are world
 * positions. Build is the entry point and calls the other helpers in a fixed order.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

/// <summary>
/// Builds the store scene in code, as the scene file would hold it: each object made inactive,
/// its components added and their fields set, then activated. The art is blank.
/// </summary>
public static class Store
{
	/// <summary>
	/// Layer numbers for the floor and the shelves. Masks are made from them as 1 &lt;&lt; GROUND,
	/// which is 256, and 1 &lt;&lt; OCCLUDER, which is 1024.
	/// </summary>
	public const int GROUND = 8;
	public const int OCCLUDER = 10;

	/// <summary>
	/// Holds the prefabs and is made on first use by Prefab. It is never activated, so components
	/// added to prefabs never wake. Unity's == treats a destroyed object as null, so a container
	/// destroyed with the scene is made again.
	/// </summary>
	static Transform prefabs;

	public static GameObject Make(string name, Transform parent = null, Vector3 position = default)
	{
		var go = new GameObject(name);
		go.transform.position = position;
		// A root starts inactive, so components added later wait for SetActive(true). A child
		// keeps activeSelf true and wakes with its root. Position is set before parenting, and
		// SetParent keeps the world pose, so the position argument is a world position for
		// children as well.
		if (parent == null)
		{
			go.SetActive(false);
		}
		else
		{
			go.transform.SetParent(parent);
		}
		return go;
	}

	public static T Box<T>(GameObject go, Vector3 size, Vector3 center = default, bool trigger = false) where T : Collider
	{
		T c = go.AddComponent<T>();
		c.isTrigger = trigger;
		c.center = center;
		// center is set on any collider type, but size only on a BoxCollider; other collider types
		// ignore the size argument.
		if (c is BoxCollider box)
		{
			box.size = size;
		}
		return c;
	}

	// What the scene's serializer does for a private [SerializeField] field.
	public static void Set(object target, string field, object value)
	{
		// GetField searches base classes but not their private fields, so the field must be
		// declared on the object's own type or be visible from it. A name that is not found gives
		// null, and SetValue then throws NullReferenceException.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	public static UnityEvent Event(UnityAction action)
	{
		var e = new UnityEvent();
		e.AddListener(action);
		return e;
	}

	/// <summary>
	/// One mono clip of 4410 samples at 44100 Hz, which is 0.1 s long.
	/// </summary>
	public static AudioClip[] Clips(string name) => new[] { AudioClip.Create(name, 4410, 1, 44100, false) };
	/// <summary>
	/// Two options with blank textures, so the random pick in RandomizePerson lands on index 0 or
	/// 1.
	/// </summary>
	public static TextureOption[] Options() => new[] { new TextureOption { diffuseAlpha = new Texture2D(), normal = new Texture2D() }, new TextureOption { diffuseAlpha = new Texture2D(), normal = new Texture2D() } };

	// Prefabs are kept under an inactive object, out of the scene; their clones are active.
	public static GameObject Prefab(string name)
	{
		if (prefabs == null)
		{
			prefabs = Make("Prefabs").transform;
		}
		return Make(name, prefabs);
	}

	public static Transform Hanger(string name, int materials)
	{
		GameObject go = Prefab(name);
		// Any count other than 1 gives two materials, Hanger first and then Cloth. Shoes ask for
		// 1; shirts and pants ask for 2.
		go.AddComponent<MeshRenderer>().sharedMaterials = materials == 1 ? new[] { new Material(Shader.Find("Hanger")) } : new[] { new Material(Shader.Find("Hanger")), new Material(Shader.Find("Cloth")) };
		return go.transform;
	}

	/// <summary>
	/// Chains racks end to end: rack i starts where rack i - 1 ended (the first starts at start)
	/// and ends at ends[i]. So n ends give n ranges, and no ends give an empty array. For the
	/// shirts, (-12, 1.5, -12), (-6, 1.5, -12) and (-6, 1.5, -8) give two racks that meet at (-6,
	/// 1.5, -12).
	/// </summary>
	public static StartEndRange[] Rack(Vector3 start, params Vector3[] ends)
	{
		var ranges = new StartEndRange[ends.Length];
		for (int i = 0; i < ends.Length; i++)
		{
			GameObject rack = Make("Rack", null, i == 0 ? start : ends[i - 1]);
			ranges[i] = new StartEndRange { startTransform = rack.transform, endTransform = Make("End", rack.transform, ends[i]).transform };
			rack.SetActive(true);
		}
		return ranges;
	}

	public static GameObject Floor()
	{
		GameObject floor = Make("Floor");
		floor.layer = GROUND;
		// An 80 by 80 slab one unit thick, centred half a unit down, so its top face lies at y =
		// 0.
		Box<BoxCollider>(floor, new Vector3(80, 1, 80), new Vector3(0, -0.5f, 0));
		floor.SetActive(true);
		return floor;
	}

	public static GameObject Shelf(Vector3 position, Vector3 size)
	{
		GameObject shelf = Make("Shelf", null, position);
		shelf.layer = OCCLUDER;
		// Centring the box at half its height puts the shelf's bottom at position and its top
		// size.y above it.
		Box<BoxCollider>(shelf, size, new Vector3(0, size.y / 2, 0));
		shelf.SetActive(true);
		return shelf;
	}

	public static GameObject NavPoints(params Vector3[] points)
	{
		// The name matches the navPointContainerName that each shopper is given, and Build makes
		// this container before any shopper.
		GameObject container = Make("NavPoints");
		container.AddComponent<Cached>();
		foreach (Vector3 point in points)
		{
			Make("NavPoint", container.transform, point);
		}
		container.SetActive(true);
		return container;
	}

	public static GameObject MainCamera(Transform parent)
	{
		// The camera sits 3 units above and 6 behind the parent, pitched 20 degrees down.
		// CameraRig's normalCameraRotation of (20, 0, 0) repeats this pitch.
		GameObject cam = Make("Main Camera", parent, parent.position + new Vector3(0, 3, -6));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.rotation = Quaternion.Euler(20, 0, 0);
		return cam;
	}

	/// <summary>
	/// The wardrobe: asleep until BreakFree wakes it, then it walks, squeezes and bites.
	/// </summary>
	public static GameObject Player(Vector3 position)
	{
		GameObject player = Make("Player", null, position);
		player.tag = "Player";
		player.layer = Layers.PLAYER;
		Rigidbody rb = player.AddComponent<Rigidbody>();
		rb.constraints = RigidbodyConstraints.FreezeRotation;
		// A centre one unit up on a box 2 units tall puts the collider's bottom at the player's
		// position.
		Box<BoxCollider>(player, new Vector3(1, 2, 1), Vector3.up);

		GameObject model = Make("Model", player.transform, position);
		// This one Animator is held by the chomp zone, the walk controller, ChompAbility and
		// BreakFree, and ClosetState finds it beside itself on the model.
		Animator animator = model.AddComponent<Animator>();
		SkinnedMeshRenderer closet = Make("closet", model.transform, position).AddComponent<SkinnedMeshRenderer>();

		GameObject feet = Make("Feet", model.transform, position);
		feet.layer = Layers.PLAYER;
		Box<BoxCollider>(feet, new Vector3(0.5f, 0.2f, 0.5f), default, true);
		feet.AddComponent<FootstepTrigger>().footstepSounds = Clips("Footstep");

		GameObject zoneObject = Make("ChompZone", player.transform, position + new Vector3(0, 1, 1.2f));
		zoneObject.layer = Layers.PLAYER;
		Collider zoneCollider = Box<BoxCollider>(zoneObject, new Vector3(1.5f, 2, 1.5f), default, true);
		// The bite trigger starts disabled. ChompAbility is given this collider as
		// chompZoneTrigger, along with the zone's AudioSource.
		zoneCollider.enabled = false;
		zoneObject.AddComponent<AudioSource>();
		ChompZoneTrigger zone = zoneObject.AddComponent<ChompZoneTrigger>();
		zone.animator = animator;
		zone.hangingMaterialPrefab = new Material(Shader.Find("Cloth"));
		zone.shirtHangerPrefab = Hanger("ShirtHanger", 2);
		zone.pantsHangerPrefab = Hanger("PantsHanger", 2);
		zone.shoesHangerPrefab = Hanger("ShoesHanger", 1);
		// Mouth is element 0 and Belly is element 1; both are children of the zone.
		zone.wps = new[] { Make("Mouth", zoneObject.transform, position + new Vector3(0, 1.2f, 0.6f)).transform, Make("Belly", zoneObject.transform, position + new Vector3(0, 1, 0)).transform };
		zone.layerMask = 1 << Layers.PERSON;
		zone.ps = zoneObject.AddComponent<ParticleSystem>();
		zone.burpClips = Clips("Burp");
		zone.biteClips = Clips("Bite");
		zone.shirtsRange = Rack(new Vector3(-12, 1.5f, -12), new Vector3(-6, 1.5f, -12), new Vector3(-6, 1.5f, -8));
		zone.pantsRange = Rack(new Vector3(6, 1.5f, -12), new Vector3(12, 1.5f, -12));
		zone.shoesRange = Rack(new Vector3(-12, 0.5f, 12), new Vector3(-6, 0.5f, 12));
		zone.hatsRange = Rack(new Vector3(6, 2, 12), new Vector3(12, 2, 12));

		PlayerWalkController walk = player.AddComponent<PlayerWalkController>();
		walk.groundLayerMask = 1 << GROUND;
		walk.anim = animator;
		walk.rb = rb;
		walk.feetCenter = feet.transform;
		ChompAbility chomp = player.AddComponent<ChompAbility>();
		chomp.animator = animator;
		chomp.chompZoneTrigger = zoneCollider;
		chomp.chompAudioSource = zoneObject.GetComponent<AudioSource>();
		chomp.chompSounds = Clips("Chomp");
		player.AddComponent<Squeezer>();
		BreakFree breakFree = player.AddComponent<BreakFree>();
		breakFree.tapSound = Clips("Tap");
		breakFree.skinnedMeshRenderer = closet;
		breakFree.closetAnimator = animator;
		// When BreakFree raises its wake event, the walk controller becomes controllable and
		// BreakFree disables itself.
		breakFree.wakeEvent = Event(() =>
		{
			walk.controllable = true;
			breakFree.enabled = false;
		});
		model.AddComponent<ClosetState>().state = ScriptableObject.CreateInstance<CrispyEdgesBehaviour>();
		// Activating the player last wakes every component of its tree at once, after all the
		// fields above have been filled.
		player.SetActive(true);
		return player;
	}

	public static GameObject Shopper(Vector3 position)
	{
		GameObject shopper = Make("Shopper", null, position);
		shopper.layer = Layers.PERSON;
		shopper.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		Box<BoxCollider>(shopper, new Vector3(0.8f, 1.8f, 0.8f), new Vector3(0, 0.9f, 0));
		shopper.AddComponent<AudioSource>();
		GameObject model = Make("Model", shopper.transform, position);
		Animator animator = model.AddComponent<Animator>();
		// The hand target hangs from the shopper root, not from the model.
		model.AddComponent<IKScript>().LHandPos1 = Make("HandTarget", shopper.transform, position + new Vector3(-0.4f, 1, 0.3f)).transform;
		model.AddComponent<LayerMaskExampleScript>();
		SkinnedMeshRenderer body = Make("Body", model.transform, position).AddComponent<SkinnedMeshRenderer>();
		// RandomizePerson reads .material in its Awake, so each shopper starts from its own copy
		// of this one Person material.
		body.sharedMaterial = new Material(Shader.Find("Person"));
		GameObject hair = Make("Hair", model.transform, position + Vector3.up * 1.7f);
		hair.AddComponent<RandomizeHair>().colorGradient = new Gradient { colorKeys = new[] { new GradientColorKey(new Color(0.1f, 0.05f, 0), 0), new GradientColorKey(new Color(1, 0.9f, 0.5f), 1) } };
		Make("Hat", model.transform, position + Vector3.up * 1.9f).AddComponent<RandomizeHat>();

		RandomizePerson person = shopper.AddComponent<RandomizePerson>();
		person.skinnedMeshRenderer = body;
		person.slot1Options = Options();
		person.slot2Options = Options();
		person.slot3Options = Options();
		shopper.AddComponent<CharacterMovementController>().anim = animator;
		shopper.GetComponent<CharacterMovementController>().groundLayerMask = 1 << GROUND;
		ShopperAI ai = shopper.AddComponent<ShopperAI>();
		ai.anim = animator;
		ai.navPointContainerName = "NavPoints";
		ai.playerLayerMask = 1 << Layers.PLAYER;
		// The detection mask takes both the player layer and the shelves' layer, while
		// playerLayerMask takes only the player.
		ai.detectionLayerMask = (1 << Layers.PLAYER) | (1 << OCCLUDER);
		shopper.SetActive(true);
		return shopper;
	}

	public static GameObject CameraRig(Transform target)
	{
		// The rig sits on the target, the pivot one unit above it, and MainCamera puts the camera
		// 3 above and 6 behind the pivot. So the camera starts at target + (0, 4, -6).
		GameObject rig = Make("CameraRig", null, target.position);
		FollowCam follow = rig.AddComponent<FollowCam>();
		follow.target = target;
		follow.focusOffset = Vector3.up;
		follow.zoomOutOffset = new Vector3(0, 2, -3);
		GameObject pivot = Make("Pivot", rig.transform, target.position + Vector3.up);
		GameObject cam = MainCamera(pivot.transform);
		CameraBlockedChecker blocked = rig.AddComponent<CameraBlockedChecker>();
		blocked.target = target;
		blocked.cameraTransform = cam.transform;
		blocked.pivot = pivot.transform;
		blocked.occluderLayerMask = 1 << OCCLUDER;
		// The normal pose matches the pivot's and the camera's starting pose. The blocked pose
		// moves the pivot to (0, 4, 4) and pitches the camera 60 degrees down.
		blocked.normalPivotOffset = Vector3.up;
		blocked.normalCameraRotation = new Vector3(20, 0, 0);
		blocked.blockedPivotOffset = new Vector3(0, 4, 4);
		blocked.blockedCameraRotation = new Vector3(60, 0, 0);
		blocked.stayBlockedDuration = 1;
		rig.SetActive(true);
		return rig;
	}

	/// <summary>
	/// The whole store with the player at the origin and 25 shoppers, one just in front of it.
	/// </summary>
	public static GameObject Build(out ShopperAI[] shoppers)
	{
		// Scenery and nav points are made before the player and the shoppers, so they already
		// exist when those wake.
		Floor();
		Shelf(new Vector3(0, 0, 8), new Vector3(10, 3, 1));
		Shelf(new Vector3(-20, 0, 0), new Vector3(1, 3, 30));
		NavPoints(new Vector3(-15, 0, -15), new Vector3(15, 0, -15), new Vector3(-15, 0, 15), new Vector3(15, 0, 15));
		GameObject zone = Make("CameraZone", null, new Vector3(20, 0, 20));
		// A trigger 8 wide, 4 high and 8 deep, centred 2 up, so it spans x 16 to 24, y 0 to 4 and
		// z 16 to 24.
		Box<BoxCollider>(zone, new Vector3(8, 4, 8), new Vector3(0, 2, 0), true);
		zone.AddComponent<CameraZone>().targetPivotOffset = new Vector3(0, 6, 2);
		zone.GetComponent<CameraZone>().targetCameraRotation = new Vector3(70, 0, 0);
		zone.SetActive(true);
		GameObject sign = Make("Sign", null, new Vector3(0, 4, 8));
		sign.AddComponent<Rotator>().rotationRate = new Vector3(0, 45, 0);
		sign.SetActive(true);

		GameObject player = Player(Vector3.zero);
		shoppers = new ShopperAI[25];
		for (int i = 0; i < shoppers.Length; i++)
		{
			// Shopper 0 stands 1.5 in front of the player. The others fill a 5 by 5 grid with
			// cells 6 apart, starting from (-12, -14): i = 1 gives (-6, 0, -14), i = 5 gives (-12,
			// 0, -8) and i = 24 gives (12, 0, 10). The cell at (-12, -14) stays empty.
			shoppers[i] = Shopper(i == 0 ? new Vector3(0, 0, 1.5f) : new Vector3(-12 + (i % 5) * 6, 0, -14 + (i / 5) * 6)).GetComponent<ShopperAI>();
		}
		CameraRig(player.transform);

		// GameOver stays inactive here. The game over event activates it, which wakes its
		// DelayedEvent, after Die has been called on the player.
		GameObject gameOver = Make("GameOver");
		gameOver.AddComponent<DelayedEvent>().events = Event(() => Debug.Log("Game over: eaten " + LevelController.eaten + ", remaining " + LevelController.remaining));
		GameObject game = Make("Game");
		game.AddComponent<LevelController>().gameOverEvent = Event(() =>
		{
			player.GetComponent<PlayerWalkController>().Die();
			gameOver.SetActive(true);
		});
		game.AddComponent<EscToQuit>();
		game.AddComponent<ProcAudioSource>().audioSourcePrefab = Prefab("AudioSource").AddComponent<AudioSource>();
		OpenLink link = game.AddComponent<OpenLink>();
		link.url = "https://example.com/wardrobe";
		KeyPressEvent key = game.AddComponent<KeyPressEvent>();
		key.keyCode = KeyCode.L;
		// keyDownEvent is filled through Set, so that the L key calls link.Open.
		Set(key, "keyDownEvent", Event(link.Open));
		// Stats are reset before the Game object and its components wake.
		PlayerStats.Reset();
		game.SetActive(true);
		return player;
	}
}

/// <summary>
/// The animator controller's part: when "dead" turns false it leaves the asleep state, when it
/// turns true again it enters it. The closet starts asleep.
/// </summary>
public class ClosetState : MonoBehaviour
{
	/// <summary>
	/// The one behaviour that gets the enter and exit calls. stateInfo is always passed as default
	/// and the layer as 0.
	/// </summary>
	public StateMachineBehaviour state;
	Animator animator;
	/// <summary>
	/// Mirrors the last value of "dead" that was seen. It starts true to match what Start writes.
	/// </summary>
	bool dead = true;

	void Start()
	{
		animator = GetComponent<Animator>();
		// Start sets the parameter and enters the state directly, because Update reacts only to a
		// change from the mirrored value.
		animator.SetBool("dead", true);
		state.OnStateEnter(animator, default, 0);
	}

	void Update()
	{
		// Only a change between two Update calls is seen. If "dead" turns false and back to true
		// within one frame, neither call is made.
		if (animator.GetBool("dead") != dead)
		{
			dead = !dead;
			if (dead)
			{
				state.OnStateEnter(animator, default, 0);
			}
			else
			{
				state.OnStateExit(animator, default, 0);
			}
		}
	}
}
