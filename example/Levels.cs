// The host's part: builds levels 0 (the menu) and 1 (the round) in code, as their scenes would hold
// them. Blocks, art and sounds are blank placeholders. The GUI stands before its own camera, far
// from the world the ragdoll flies through.
using UnityEngine;

public static class Levels
{
    static readonly Font PlaceholderFont = new Font();
    static readonly Vector3 GuiPosition = new Vector3(0, 0, 50000);

    /// <summary>The ragdoll's torso in the current round, or null in the menu.</summary>
    public static Transform Torso;

    /// <summary>The round's arrow toward the checkpoint, or null in the menu.</summary>
    public static GameObject Arrow;

    public static void Build(int level)
    {
        Torso = null;
        Arrow = null;
        if (level == 0)
        {
            Camera gui = GuiCamera();
            gui.tag = "MainCamera";
            Menu(gui.transform, true);
        }
        else
        {
            Round();
        }
    }

    static GameObject Make(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        go.transform.localPosition = localPosition;
        return go;
    }

    static T Make<T>(string name, Transform parent, Vector3 localPosition) where T : Component
    {
        return Make(name, parent, localPosition).AddComponent<T>();
    }

    static MyDynamicFont Text(string name, Transform parent, Vector3 localPosition, string text)
    {
        GameObject go = Make(name, parent, localPosition);
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>();
        MyDynamicFont font = go.AddComponent<MyDynamicFont>();
        font._Font = PlaceholderFont;
        font._Text = text;
        font._Alignment = TextAlignment.Center;
        font._Anchor = TextAnchor.MiddleCenter;
        return font;
    }

    /// <summary>A HUD text kept at a point of the screen by its GUIAspectHelper.</summary>
    static MyDynamicFont HudText(string name, Camera gui, float screenX, float screenY)
    {
        MyDynamicFont font = Text(name, gui.transform, new Vector3(0, 0, 10), string.Empty);
        GUIAspectHelper helper = font.gameObject.AddComponent<GUIAspectHelper>();
        helper._GUICamera = gui;
        helper.screenposLandscape = new Vector2(screenX, screenY);
        return font;
    }

    /// <summary>The scene's older TextMesh twin of a text, kept hidden.</summary>
    static TextMesh HiddenTextMesh(string name, Transform parent)
    {
        TextMesh text = Make<TextMesh>(name, parent, Vector3.zero);
        text.gameObject.SetActive(false);
        return text;
    }

    static GameObjectButton Button(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = Make(name, parent, localPosition);
        go.AddComponent<BoxCollider>().size = new Vector3(3, 1, 0.1f);
        return go.AddComponent<GameObjectButton>();
    }

    static GameObject Panel(string name, Transform parent, string title)
    {
        GameObject panel = Make(name, parent, new Vector3(0, 0, 10));
        Text(name + "Title", panel.transform, new Vector3(0, 3, 0), title);
        panel.SetActive(false);
        return panel;
    }

    static Camera GuiCamera()
    {
        Camera gui = Make<Camera>("GUICamera", null, GuiPosition);
        return gui;
    }

    static Material Material(Color color)
    {
        Material material = new Material();
        material.color = color;
        return material;
    }

    static MeshRenderer Quad(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = Make(name, parent, localPosition);
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = Material(Color.white);
        return renderer;
    }

    static ParticleEmitter Emitter(string name, Transform parent)
    {
        ParticleEmitter emitter = Make<ParticleEmitter>(name, parent, Vector3.zero);
        emitter.worldVelocity = new Vector3(20, 0, 0);
        emitter.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Material(Color.white);
        emitter.renderer.sharedMaterial.SetColor("_TintColor", new Color(1, 1, 1, 0));
        return emitter;
    }

    /// <summary>
    /// The menu object: a page with the coin balance and a button per mode (hidden during a round),
    /// and the get-more-coins and no-more-bombs panels.
    /// </summary>
    static MainMenu Menu(Transform gui, bool showModes)
    {
        MainMenu menu = Make<MainMenu>("MainMenu", gui, Vector3.zero);
        Transform root = menu.transform;

        GameObject page = Make("MenuPage", root, new Vector3(0, 0, 10));
        menu._CoinDisplay = Text("MenuCoins", page.transform, new Vector3(0, 4, 0), string.Empty);
        menu._DropButton = Button("DropButton", page.transform, new Vector3(0, 1.5f, 0));
        menu._ClimbButton = Button("ClimbButton", page.transform, new Vector3(0, 0, 0));
        menu._CheckpointButton = Button("CheckpointButton", page.transform, new Vector3(0, -1.5f, 0));
        menu._TimeButton = Button("TimeButton", page.transform, new Vector3(0, -3, 0));
        page.SetActive(showModes);

        menu._GetMoreCoinsContainer = Panel("GetMoreCoins", root, "GET MORE COINS");
        menu._Coins1mButton = Button("Coins1mButton", menu._GetMoreCoinsContainer.transform, new Vector3(0, 1, 0));
        menu._Coins2mButton = Button("Coins2mButton", menu._GetMoreCoinsContainer.transform, new Vector3(0, 0, 0));
        menu._Coins5mButton = Button("Coins5mButton", menu._GetMoreCoinsContainer.transform, new Vector3(0, -1, 0));

        menu._NoMoreBombsContainer = Panel("NoMoreBombs", root, "NO MORE BOMBS");
        menu._FullVersionButton = Button("FullVersionButton", menu._NoMoreBombsContainer.transform, Vector3.zero);
        return menu;
    }

    /// <summary>The ragdoll: a root and six parts joined to the torso, which comes last.</summary>
    static BodyPart[] Ragdoll(out Ragdoll ragdoll)
    {
        ragdoll = Make<Ragdoll>("Ragdoll", null, Vector3.zero);
        string[] names = { "Head", "ArmL", "ArmR", "LegL", "LegR", "Torso" };
        Vector3[] positions = { new Vector3(0, 1.1f, 0), new Vector3(-0.9f, 0.3f, 0), new Vector3(0.9f, 0.3f, 0),
            new Vector3(-0.35f, -1.1f, 0), new Vector3(0.35f, -1.1f, 0), Vector3.zero };
        float[] radii = { 0.4f, 0.3f, 0.3f, 0.35f, 0.35f, 0.6f };
        BodyPart[] parts = new BodyPart[names.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            GameObject go = Make(names[i], ragdoll.transform, positions[i]);
            go.AddComponent<SphereCollider>().radius = radii[i];
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
            body.interpolation = RigidbodyInterpolation.Extrapolate;
            parts[i] = go.AddComponent<BodyPart>();
        }
        for (int i = 0; i < parts.Length - 1; i++)
        {
            parts[i].gameObject.AddComponent<CharacterJoint>().connectedBody = parts[5].rigidbody;
        }
        return parts;
    }

    static Bomb BombPrefab()
    {
        MeshRenderer renderer = Quad("Bomb", null, Vector3.zero);
        Bomb bomb = renderer.gameObject.AddComponent<Bomb>();
        bomb._RadiusParticle = Make<ParticleSystem>("RadiusParticle", bomb.transform, Vector3.zero);
        bomb._ExplosionParticle = Make<ParticleSystem>("ExplosionParticle", bomb.transform, Vector3.zero);
        bomb._ExplosionParticle2 = Make<ParticleSystem>("ExplosionParticle2", bomb.transform, Vector3.zero);
        Host.Prefab(bomb.gameObject);
        return bomb;
    }

    static Pickup CheckpointPrefab()
    {
        MeshRenderer renderer = Quad("Pickup", null, Vector3.zero);
        SphereCollider trigger = renderer.gameObject.AddComponent<SphereCollider>();
        trigger.radius = 2;
        trigger.isTrigger = true;
        renderer.gameObject.AddComponent<SimpleRotation>()._RotSpeed = 90;
        Pickup pickup = renderer.gameObject.AddComponent<Pickup>();
        Host.Prefab(pickup.gameObject);
        return pickup;
    }

    static void Round()
    {
        Camera camera = Make<Camera>("GameCamera", null, new Vector3(0, 0, -40));
        camera.tag = "MainCamera";
        Camera gui = GuiCamera();
        Menu(gui.transform, false);

        BombManager manager = Make<BombManager>("BombManager", null, Vector3.zero);
        manager._GameCamera = camera;
        manager._CamOffset = new Vector3(0, 0, -40);
        manager._BodyParts = Ragdoll(out manager._Ragdoll);
        manager._CamFollow = manager._BodyParts[5].transform;
        Torso = manager._CamFollow;
        manager._BombPrefab = BombPrefab();
        manager._CheckpointPrefab = CheckpointPrefab();
        GameObject cylinder = Quad("Cylinder", null, Vector3.zero).gameObject;
        cylinder.AddComponent<BoxCollider>();
        manager._CylinderPrefab = Host.Prefab(cylinder);
        manager._BloodPrefab = Emitter("Blood", null);
        Host.Prefab(manager._BloodPrefab.gameObject);
        manager._CubeMaterial = Material(Color.white);
        manager._PhysicMaterial = new PhysicMaterial();
        manager._PhysicMaterial.bounciness = 0.2f;

        manager._NumBombsTextNew = HudText("NumBombs", gui, 0.9f, 0.9f);
        manager._NumBombsText = HiddenTextMesh("NumBombsMesh", gui.transform);
        manager._HeightTextNew = HudText("Height", gui, 0.1f, 0.9f);
        manager._HeightText = HiddenTextMesh("HeightMesh", gui.transform);
        manager._InfoTextNew = HudText("Info", gui, 0.5f, 0.8f);
        manager._InfoText = HiddenTextMesh("InfoMesh", gui.transform);
        manager._ObjectiveDisplay = HudText("Objective", gui, 0.5f, 0.6f);
        manager._CoinDisplay = HudText("Coins", gui, 0.5f, 0.9f);
        manager._ClimbHeightDisplay = Make<TextMesh>("ClimbHeight", gui.transform, new Vector3(0, -4, 10));

        GameObject post = Make("PostGame", gui.transform, new Vector3(0, 0, 10));
        post.AddComponent<MeshFilter>();
        post.AddComponent<GUIScaleHelper>();
        manager._PostGameObject = post;
        manager._PostGameTitleNew = Text("PostGameTitle", post.transform, new Vector3(0, 3, 0), string.Empty);
        manager._PostGameTitle = HiddenTextMesh("PostGameTitleMesh", post.transform);
        manager._PostGameInfoNew = Text("PostGameInfo", post.transform, new Vector3(0, 1, 0), string.Empty);
        manager._PostGameInfo = HiddenTextMesh("PostGameInfoMesh", post.transform);
        manager._PostGameNewBennyMultiplier = Text("NewMultiplier", post.transform, new Vector3(0, -1, 0), string.Empty);
        manager._MenuButton = Button("MenuButton", post.transform, new Vector3(-3, -3, 0));
        manager._RetryButton = Button("RetryButton", post.transform, new Vector3(0, -3, 0));
        manager._FBShareButton = Button("ShareButton", post.transform, new Vector3(3, -3, 0));
        manager._FBShareText = Text("ShareText", manager._FBShareButton.transform, Vector3.zero, "SHARE");
        post.SetActive(false);

        GameObject bonus = Make("BonusBombs", gui.transform, new Vector3(0, 0, 10));
        manager._BonusBombsContainer = bonus;
        manager._BonusBombsButton0 = Button("StartButton", bonus.transform, new Vector3(0, -2, 0));
        manager._BonusBombsButton1 = Button("Bonus1Button", bonus.transform, new Vector3(-3, 0, 0));
        manager._BonusBombsButton2 = Button("Bonus2Button", bonus.transform, new Vector3(0, 0, 0));
        manager._BonusBombsButton3 = Button("Bonus3Button", bonus.transform, new Vector3(3, 0, 0));
        manager._BonusBombsText1 = Text("Bonus1Text", manager._BonusBombsButton1.transform, Vector3.zero, string.Empty);
        manager._BonusBombsText2 = Text("Bonus2Text", manager._BonusBombsButton2.transform, Vector3.zero, string.Empty);
        manager._BonusBombsText3 = Text("Bonus3Text", manager._BonusBombsButton3.transform, Vector3.zero, string.Empty);
        bonus.SetActive(false);

        manager._HeightRewardLine = Make("HeightRewardLine", null, Vector3.zero);
        manager._HeightRewardText = Text("HeightRewardText", manager._HeightRewardLine.transform, new Vector3(0.02f, 0, 0), string.Empty);
        manager._HeightRewardLine.SetActive(false);
        manager._ArrowObject = Make("Arrow", null, Vector3.zero);
        manager._ArrowObject.SetActive(false);
        Arrow = manager._ArrowObject;
        manager._HealthBar = Quad("HealthBar", gui.transform, new Vector3(0, 5, 10)).gameObject;
        manager._GridPlane = Quad("GridPlane", null, new Vector3(0, 0, 5)).gameObject;
        manager._GridPlane.AddComponent<SetRenderQueue>()._RenderQueue = 1000;
        manager._MaxHeightObject = Make("MaxHeight", null, Vector3.zero);
        manager._MaxHeightObject.SetActive(false);
        manager._BennyBoostParticle = Emitter("BennyBoostParticle", manager._CamFollow);
        manager._WindParticle = Emitter("WindParticle", camera.transform);
        manager._HighSpeedParticle = Emitter("HighSpeedParticle", camera.transform);
        manager._WindSource = Make<AudioSource>("WindSound", camera.transform, Vector3.zero);
        manager._WindSource.loop = true;
        manager._WindSource.volume = 0;

        Make<MyGoogleAd>("GoogleAd", null, Vector3.zero);
        Make<GoogleAnalytics>("GoogleAnalytics", null, Vector3.zero);
    }
}
