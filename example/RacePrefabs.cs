// The race's prefabs as the build's asset files would hold them: bikes, riders, the player, ground items, road and UI pieces.
using UnityEngine;

public static class RacePrefabs
{
    /// <summary>
    /// These prefabs are kept in fields rather than registered as resources, and RaceScene.Build
    /// assigns them straight into the scene.
    /// </summary>
    internal static GameObject Player, RoadSeg, BgSeg, BonusView;
    internal static GameObject[] Obstacles;

    static readonly string[] bikeNames = { "Thunder", "Falcon", "Viper", "Mustang", "Raptor", "Rookie" };
    static readonly string[] roleNames = { "Arno", "Bella", "Chuck", "Dina", "Eddie", "Finn" };

    /// <summary>
    /// Registers bikes and roles 1 to 6 under prefabs/bikes/BikeN and prefabs/roles/RoleN, followed
    /// by the reward views, shadow, hit effect, ground items, pickups, grass and station. The
    /// player, road, background, obstacles and bonus view are only stored in fields.
    /// </summary>
    public static void Register()
    {
        for (int i = 1; i <= 6; i++)
        {
            Res("bikes/Bike" + i, Bike(i));
            Res("roles/Role" + i, Role(i));
        }
        Player = EngineHost.CreatePrefab("Player");
        Player.AddComponent<PlayerControl>();
        Player.AddComponent<PlayerAIControl>();
        Res("UI/PickUpRewardView", RewardView("PickUpRewardView"));
        Res("UI/PropChangeInfoView", RewardView("PropChangeInfoView"));
        Res("Shadow", Sprite(EngineHost.CreatePrefab("Shadow"), 1f));
        Res("hitEffect", Particles(EngineHost.CreatePrefab("hitEffect")).gameObject);
        Res("Banana", Item("Banana", "GroundItem").AddComponent<SlipOnCollide>().gameObject);
        Res("Stone", Item("Stone", "GroundItem").AddComponent<ClashOnCollide>().gameObject);
        // The three arrays are read in parallel: index i gives a pickup's name, reward type and
        // value. For example, index 2 is TimeClock2, which gives time with a value of 10.
        string[] picks = { "GoldCoin", "TimeClock1", "TimeClock2", "NitroPack1", "NitroPack2" };
        RewardType[] kinds = { RewardType.gold, RewardType.time, RewardType.time, RewardType.power, RewardType.power };
        int[] values = { 1, 5, 10, 10, 20 };
        for (int i = 0; i < picks.Length; i++)
        {
            var p = Item(picks[i], "Untagged").AddComponent<PickUpOnCollide>();
            p.rewardType = kinds[i];
            p.rewardValue = values[i];
            Res(picks[i], p.gameObject);
        }
        Res("GrassField", Grass());
        Res("CheckStation", Station());
        // The road and background segments share a width of 12.6. Only the road is tagged
        // GroundTag and gets a collider.
        RoadSeg = Sprite(EngineHost.CreatePrefab("RoadSeg"), 12.6f);
        RoadSeg.tag = "GroundTag";
        RoadSeg.AddComponent<BoxCollider2D>();
        BgSeg = Sprite(EngineHost.CreatePrefab("BgSeg"), 12.6f);
        Obstacles = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Obstacle widths grow by 2 per index, giving 3, 5 and 7. Each obstacle is tagged
            // ObsGroundTag, the same tag the roles' stay check looks for.
            Obstacles[i] = Sprite(EngineHost.CreatePrefab("Obstacle" + (i + 1)), 3f + 2f * i);
            Obstacles[i].tag = "ObsGroundTag";
            Obstacles[i].AddComponent<BoxCollider2D>();
            Obstacles[i].AddComponent<Obstacle>();
            Obstacles[i].AddComponent<ClashOnCollide>();
        }
        BonusView = Rect(EngineHost.CreatePrefab("BonusInfoView"));
        var bt = BonusView.transform;
        var bv = BonusView.AddComponent<BonusInfoView>();
        bv.mAnimator = BonusView.AddComponent<Animator>();
        bv.mMsgText = Kit.Txt("BonusMsg", bt);
        bv.goldAmountText = Kit.Txt("BonusGold", bt);
        bv.textImg = Kit.Img("TextImg", bt);
        bv.goldIcon = Kit.Img("GoldIcon", bt);
    }

    /// <summary>
    /// Every resource path is prefixed with "prefabs/", so "Banana" is registered as
    /// prefabs/Banana.
    /// </summary>
    static void Res(string path, GameObject prefab)
    {
        EngineHost.RegisterResource("prefabs/" + path, prefab);
    }

    static GameObject Rect(GameObject go)
    {
        go.AddComponent<RectTransform>();
        return go;
    }

    /// <summary>
    /// Sets the sprite size to the given width by 1 unit in height.
    /// </summary>
    static GameObject Sprite(GameObject go, float width)
    {
        go.AddComponent<SpriteRenderer>().size = new Vector2(width, 1f);
        return go;
    }

    /// <summary>
    /// Adds the renderer before the particle system and returns the system, not the object.
    /// </summary>
    static ParticleSystem Particles(GameObject go)
    {
        go.AddComponent<ParticleSystemRenderer>();
        return go.AddComponent<ParticleSystem>();
    }

    static T Col<T>(GameObject go, bool trigger) where T : Collider2D
    {
        var c = go.AddComponent<T>();
        c.isTrigger = trigger;
        return c;
    }

    static Transform Child(string name, Transform parent, float x, float y)
    {
        var t = Kit.Obj(name, parent).transform;
        t.localPosition = new Vector3(x, y, 0f);
        return t;
    }

    static GameObject RewardView(string name)
    {
        var go = Rect(EngineHost.CreatePrefab(name));
        var v = go.AddComponent<PickUpRewardView>();
        v.iconImg = Kit.Img("Icon", go.transform);
        v.mText = Kit.Txt("Text", go.transform);
        return go;
    }

    /// <summary>
    /// Every ground item is 0.6 wide, moves along tracks and has a trigger box collider. The tag
    /// separates Banana and Stone (GroundItem) from the pickups (Untagged).
    /// </summary>
    static GameObject Item(string name, string tag)
    {
        var go = Sprite(EngineHost.CreatePrefab(name), 0.6f);
        go.tag = tag;
        go.AddComponent<TrackMove>();
        Col<BoxCollider2D>(go, true);
        return go;
    }

    /// <summary>
    /// Stats scale with k, which equals n for bikes 1 to 5 and 0 for bike 6, so Bike6 is free and
    /// has base stats. For Bike3: price 3000, upgrade 250, speed 69, acc 63, maneuverability 65 and
    /// heat 58. Each limit is the stat plus 20 or 25, capped at 100, so Bike5's speed limit is
    /// min(100, 110) = 100. Bikes 4 and 5 have type 1, which also sets the ride pose.
    /// </summary>
    static GameObject Bike(int n)
    {
        var root = EngineHost.CreatePrefab("Bike" + n);
        var t = root.transform;
        var data = root.AddComponent<BikePropData>();
        data.bikeId = "Bike" + n;
        data.displayName = bikeNames[n - 1];
        int k = n == 6 ? 0 : n;
        data.price = 1000 * k;
        data.priceForUpgrade = 100 + 50 * k;
        data.bikeType = n == 4 || n == 5 ? 1 : 0;
        data.speed = 45 + 8 * k;
        data.acc = 45 + 6 * k;
        data.maneuverability = 50 + 5 * k;
        data.heatCapacity = 40 + 6 * k;
        data.speedUpgradeLimit = Mathf.Min(100, data.speed + 25);
        data.accUpgradeLimit = Mathf.Min(100, data.acc + 20);
        data.maneuverabilityUpgradeLimit = Mathf.Min(100, data.maneuverability + 20);
        data.heatCapacityUpgradeLimit = Mathf.Min(100, data.heatCapacity + 20);

        // The physics body is bikeBody, raised 0.5. Its seat child carries a trigger box tagged
        // BikeTag1, which is given to BikeMovement.
        var body = Child("bikeBody", t, 0f, 0.5f).gameObject;
        var bt = body.transform;
        var seat = Col<BoxCollider2D>(Child("bikeSeat", bt, 0f, 0.3f).gameObject, true);
        seat.gameObject.tag = "BikeTag1";
        var view = Kit.Obj("bikeView", t);
        var wheels = new Rigidbody2D[2];
        var shown = new Transform[2];
        var dusts = new ParticleSystem[2];
        // Index 0 is the left wheel at x -0.75 and index 1 the right at 0.75. Each logic wheel has
        // a rigidbody and a solid circle with friction 1. A separate display transform sits at the
        // same spot and carries a dust particle system.
        for (int i = 0; i < 2; i++)
        {
            float x = i == 0 ? -0.75f : 0.75f;
            var w = Child(i == 0 ? "wheelL" : "wheelR", t, x, 0.22f).gameObject;
            wheels[i] = w.AddComponent<Rigidbody2D>();
            Col<CircleCollider2D>(w, false).sharedMaterial = new PhysicsMaterial2D { friction = 1f };
            w.AddComponent<WheelCtrl>();
            shown[i] = Child(i == 0 ? "bikeWheelLeft" : "bikeWheelRight", t, x, 0.22f);
            shown[i].gameObject.tag = i == 0 ? "BikeWheel" : "BikeWheelRight";
            dusts[i] = Particles(Kit.Obj("dust", shown[i]));
        }
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<PolygonCollider2D>();
        // The capsule collider is added disabled, so the polygon collider is the body's active
        // shape.
        body.AddComponent<CapsuleCollider2D>().enabled = false;
        var track = body.AddComponent<TrackMove>();
        body.AddComponent<Energy>();
        body.AddComponent<Heat>();
        body.AddComponent<Nitrogen>();
        body.AddComponent<PlayerCollisionCheck>();
        var bm = body.AddComponent<BikeMovement>();
        bm.seatCollider = seat;
        bm.mLeftWheelRigidBody = wheels[0];
        bm.mRightWheelRigidBody = wheels[1];
        bm.mLeftWheelCenter = Child("leftCenter", bt, -0.75f, -0.28f);
        bm.mRightWheelCenter = Child("rightCenter", bt, 0.75f, -0.28f);
        bm.mRoleCenter = Child("roleCenter", bt, 0f, 0f);
        bm.mMassCenter = Child("massCenter", bt, 0f, -0.1f);
        bm.roleRidePose = data.bikeType;
        // The body gets two WheelJoint2D components: the left joint connects to wheels[0] and the
        // right joint to wheels[1].
        bm.leftWheel = body.AddComponent<WheelJoint2D>();
        bm.leftWheel.connectedBody = wheels[0];
        bm.rightWheel = body.AddComponent<WheelJoint2D>();
        bm.rightWheel.connectedBody = wheels[1];

        // The arrays pair by index: the bike view follows the body, and each shown wheel follows
        // its rigidbody wheel.
        var sync = body.AddComponent<SyncDisplayWithLogicTransform>();
        sync.displayTransArray = new[] { view.transform, shown[0], shown[1] };
        sync.logicTransArray = new[] { bt, wheels[0].transform, wheels[1].transform };

        var disp = root.AddComponent<BikeDisplay>();
        disp.mBodySR = view.AddComponent<SpriteRenderer>();
        disp.mBikeComp = Sprite(Kit.Obj("bikeComp", view.transform), 1f);
        disp.mBikeAnim = Sprite(Kit.Obj("bikeAnim", view.transform), 1.6f);
        disp.mBikeAnim.SetActive(false);
        disp.mAnimator = disp.mBikeAnim.AddComponent<Animator>();
        disp.accParticleObj = Particles(Kit.Obj("accEffect", view.transform)).gameObject;
        Particles(Kit.Obj("accEffect2", disp.accParticleObj.transform));
        disp.accParticleObj.SetActive(false);
        disp.leftWheelDust = dusts[0];
        disp.rightWheelDust = dusts[1];
        disp.mLeftWheelSR = shown[0].gameObject.AddComponent<SpriteRenderer>();
        disp.mRightWheelSR = shown[1].gameObject.AddComponent<SpriteRenderer>();
        // Each display wheel gets a trigger circle, a collision check reporting to the bike's
        // BikeMovement, and a ClashOnCollide tied to both the body's TrackMove and that
        // BikeMovement.
        for (int i = 0; i < 2; i++)
        {
            var go = shown[i].gameObject;
            Col<CircleCollider2D>(go, true);
            go.AddComponent<DisplayObjCollisionCheck>().mBikeMovement = bm;
            var clash = go.AddComponent<ClashOnCollide>();
            clash.mTrackMove = track;
            clash.mBikeMovement = bm;
        }
        return root;
    }

    /// <summary>
    /// Each role's price is 800 times n, except Role6, which is free. The intro year is 2000 + 3n,
    /// so Role2 reads "rides since 2006."
    /// </summary>
    static GameObject Role(int n)
    {
        var root = EngineHost.CreatePrefab("Role" + n);
        var t = root.transform;
        var data = root.AddComponent<RolePropData>();
        data.roleId = "Role" + n;
        data.displayName = roleNames[n - 1];
        data.price = n == 6 ? 0 : 800 * n;
        data.introText = roleNames[n - 1] + " rides since " + (2000 + 3 * n) + ".";
        root.AddComponent<Rigidbody2D>();
        Col<CapsuleCollider2D>(root, false).enabled = false;
        root.AddComponent<PolygonCollider2D>();
        root.AddComponent<FixedJoint2D>();
        root.AddComponent<CollisionStayCheck>().objToCheckTagArray = new[] { "GroundTag", "ObsGroundTag" };
        var track = root.AddComponent<TrackMove>();
        root.AddComponent<Energy>();
        var ctrl = root.AddComponent<RoleCtrl>();
        var view = Kit.Obj("roleView", t);
        view.AddComponent<SpriteRenderer>();
        view.AddComponent<Animator>();
        ctrl.mRoleDisplay = view.AddComponent<RoleDisplay>();
        // Builds four sets: ragdoll1, ragdollView1, ragdoll2 and ragdollView2. The even sets are
        // logic ragdolls whose parts have rigidbodies, box colliders, joints and HingeWithForce.
        // The odd sets are views whose parts have only sprite renderers. Only the first pair
        // starts active.
        var sets = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            sets[i] = Kit.Obj((i % 2 == 0 ? "ragdoll" : "ragdollView") + (i / 2 + 1), t);
            var parts = new HingeWithForce[2];
            for (int j = 0; j < 2; j++)
            {
                // In each set, the body part sits at y 0.6 and the leg at y 0.2.
                var part = Child(j == 0 ? "rdBody" : "rdLeg", sets[i].transform, 0f, 0.6f - 0.4f * j).gameObject;
                if (i % 2 == 1)
                {
                    part.AddComponent<SpriteRenderer>();
                    // A view part skips the physics setup, so a view set's parts array is left
                    // empty. That array is only read when i is even.
                    continue;
                }
                part.AddComponent<Rigidbody2D>();
                Col<BoxCollider2D>(part, false);
                part.AddComponent<HingeJoint2D>();
                part.AddComponent<RelativeJoint2D>();
                parts[j] = part.AddComponent<HingeWithForce>();
            }
            if (i % 2 == 0)
            {
                var rd = sets[i].AddComponent<RagDollCtrl>();
                rd.mHingeWithForceArray = parts;
                rd.ragdollBodyCollider = parts[0].GetComponent<Collider2D>();
                sets[i].AddComponent<ResetChildrenTrans>();
            }
            sets[i].SetActive(i < 2);
        }
        ctrl.ragdollLogicObj1 = sets[0];
        ctrl.ragdollDisObj1 = sets[1];
        ctrl.ragdollLogicObj2 = sets[2];
        ctrl.ragdollDisObj2 = sets[3];
        ctrl.mRoleDisplay.ragdollObj = sets[1];
        // The root's sync links ragdollView1 to ragdoll1, and the role view to the root transform.
        var sync = root.AddComponent<SyncDisplayWithLogicTransform>();
        sync.displayTransRoot = sets[1];
        sync.logicTransRoot = sets[0];
        sync.displayTransArray = new[] { view.transform };
        sync.logicTransArray = new[] { t };
        ctrl.mShadowEffect = root.AddComponent<ShadowEffect>();
        ctrl.mShadowEffect.objNeedCastShadowTrans = t;
        ctrl.mShadowEffect.mTrackMove = track;
        // The detect area sits at x 2.5, y 0.5 with a trigger box, and its DetectArea reports to
        // this role's RoleCtrl.
        var detect = Child("detectArea", t, 2.5f, 0.5f).gameObject;
        Col<BoxCollider2D>(detect, true);
        detect.AddComponent<DetectArea>().mRoleCtrl = ctrl;
        return root;
    }

    /// <summary>
    /// The grass has one 2-wide segment, registered both as a template and as the segment sprite.
    /// Its logic rect is scaled 2 in x and carries a trigger collider and a MultiColliStayCheck,
    /// which SlowOnCollide reads together with the root's TrackMove.
    /// </summary>
    static GameObject Grass()
    {
        var root = EngineHost.CreatePrefab("GrassField");
        var segs = Kit.Obj("segs", root.transform);
        var seg = Sprite(Kit.Obj("grassSeg", segs.transform), 2f);
        var rect = Kit.Obj("grassRect", root.transform);
        rect.transform.localScale = new Vector3(2f, 1f, 1f);
        Col<BoxCollider2D>(rect, true);
        var track = root.AddComponent<TrackMove>();
        var gf = root.AddComponent<GrassField>();
        gf.segTemplateArray.Add(seg);
        gf.segSprite = seg;
        gf.logicRectObj = rect;
        var slow = root.AddComponent<SlowOnCollide>();
        slow.mTrackMove = track;
        slow.mMultiColliStayCheck = rect.AddComponent<MultiColliStayCheck>();
        return root;
    }

    /// <summary>
    /// The station is 3 wide. CheckLine, at y 3, has a trigger and a CheckPoint, and StationRoof,
    /// at y 2, has a trigger and a CheckStationCollideCheck.
    /// </summary>
    static GameObject Station()
    {
        var root = Sprite(EngineHost.CreatePrefab("CheckStation"), 3f);
        root.AddComponent<TrackMove>();
        Col<BoxCollider2D>(Child("CheckLine", root.transform, 0f, 3f).gameObject, true).gameObject.AddComponent<CheckPoint>();
        Col<BoxCollider2D>(Child("StationRoof", root.transform, 0f, 2f).gameObject, true).gameObject.AddComponent<CheckStationCollideCheck>();
        return root;
    }
}
