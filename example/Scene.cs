// Builds the game's one scene in code, as Unity would load it from the scene file (which is not
// written): the HUD, the end-of-day panel, the map, two flats and the player, with the fields that
// the scripts leave to the inspector filled in. Faded things start at alpha 0.
using UnityEngine;
using UnityEngine.UI;
using TYPE = ActionTrigger.ACTION_TYPE;

public static class Scene {

    static GameObject Make(string name, GameObject parent = null, float x = 0f) {
        GameObject go = new GameObject(name, parent);
        go.transform.localPosition = new Vector3(x, 0f, 0f);
        return go;
    }

    static CanvasGroupFader Fader(GameObject go) {
        go.AddComponent<CanvasGroup>().alpha = 0f;
        return go.AddComponent<CanvasGroupFader>();
    }

    static Text Label(string name, GameObject parent = null, string text = "", bool faded = false) {
        GameObject go = Make(name, parent);
        Text label = go.AddComponent<Text>();
        label.text = text;
        if (faded) Fader(go);
        return label;
    }

    static SpriteRenderer Sprite(GameObject go, float width, float height = 2f) {
        SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
        sprite.size = new Vector3(width, height, 0f);
        return sprite;
    }

    static Collider2D Box(GameObject go, float width, bool isTrigger) {
        Collider2D box = go.AddComponent<Collider2D>();
        box.size = new Vector3(width, 2f, 0f);
        box.isTrigger = isTrigger;
        return box;
    }

    static void Bar(string name) {
        GameObject bg = Make("BarBG", Make(name));
        Make("BarFill", bg).AddComponent<Image>();
        Label("Counter", bg);
    }

    static Room MakeRoom(string name, GameObject flat, float x, float width, bool validLeft, bool validRight) {
        GameObject go = Make(name, flat, x);
        Room room = go.AddComponent<Room>();
        room.backgroundSprite = Sprite(Make(name + " Wall", go), width, 10f);
        room.validLeft = validLeft;
        room.validRight = validRight;
        return room;
    }

    static void Doorway(Room from, float x, Room to, Transform startPoint) {
        GameObject go = Make("Doorway to " + to.name, from.gameObject, x);
        Box(go, 1.5f, true);
        RoomTransitionTrigger doorway = go.AddComponent<RoomTransitionTrigger>();
        doorway.toRoom = to;
        doorway.startPoint = startPoint;
    }

    static ActionTrigger Fitting(Room room, string name, float x, TYPE type, string text = "", string itemName = null) {
        GameObject go = Make(name, room.gameObject, x);
        Sprite(go, 1.5f);
        Box(go, 1.5f, true);
        ActionTrigger fitting = go.AddComponent<ActionTrigger>();
        fitting.itemName = itemName ?? name;
        fitting.actionType = type;
        fitting.textToDisplay = text;
        return fitting;
    }

    static void Defence(Room room, string name, float x) {
        ActionTrigger fitting = Fitting(room, name, x, TYPE.STRENGTHEN);
        fitting.strengthening = fitting.gameObject.AddComponent<Strengthening>();
        fitting.strengthening.actionTrigger = fitting;
        foreach (string tier in new[] { "Tier1", "Tier2", "Tier3", "Fortified" }) {
            GameObject shown = Make(tier, fitting.gameObject);
            Sprite(shown, 1.5f);
            shown.SetActive(false);
        }
    }

    static ApartmentDetail Detail(GameObject map, string flat) {
        GameObject go = Make("Detail " + flat, map);
        Fader(go);
        ApartmentDetail detail = go.AddComponent<ApartmentDetail>();
        Label("OwnersNames", go);
        Label("TravelTo", go);
        Label("Cost", go);
        return detail;
    }

    static Apartment MapButton(GameObject map, string flat, bool yours) {
        GameObject go = Make(flat, map);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        Apartment button = go.AddComponent<Apartment>();
        button.yourApartment = yours;
        button.selectedColour = new Color(1f, 0.8f, 0f);
        button.unselectedColour = new Color(1f, 1f, 1f);
        Label("Owners Names", go);
        button.overlayImage = Make("Overlay", go).AddComponent<Image>();
        button.discoveredImage = Make("Discovered", go).AddComponent<Image>();
        return button;
    }

    public static void Build() {
        GameObject gameObject = Make("Game");
        Game game = gameObject.AddComponent<Game>();
        gameObject.AddComponent<GameStats>();
        game.firstDayText = "The first night falls.";
        game.nextDayText = "Another night passes.";
        game.innerMonologueStartDays = new[] {
            "They have walled us in. I must fortify this flat and service my appliances.",
            "I lived through the first night. I wrote a checklist.",
            "Another night survived. Someone else must be alive in this block.",
            "I must keep going until the roof is clear."
        };

        GameObject camera = Make("Main Camera");
        camera.transform.localPosition = new Vector3(0f, 0f, -1f);
        camera.AddComponent<Camera>();
        CameraScript cameraScript = camera.AddComponent<CameraScript>();

        GameObject fadeToBlack = Make("FadeToBlack");
        Fader(fadeToBlack);
        Label("Caption", fadeToBlack);
        Label("GameText", null, "", true);
        Label("ItemNameText", null, "", true);
        Label("PressSpace", null, "Press space", true);
        Bar("ResourceBar");
        Bar("SanityBar");
        Label("Clock");
        game.roofBlockageAmount = Label("RoofBlockage");
        CanvasGroupFader checklistPopUp = Fader(Make("ChecklistPopUp"));
        Label("Text", checklistPopUp.gameObject, "Strengthen, service, waste a little time, find the key.");

        GameObject panel = Make("EndDayStats");
        Fader(panel);
        EndDayStats stats = panel.AddComponent<EndDayStats>();
        stats.enabled = false;
        stats.resourcesBarFill = Make("ResourcesFill", panel).AddComponent<Image>();
        stats.resourcesBarCounter = Label("ResourcesCounter", panel);
        stats.sanityBarFill = Make("SanityFill", panel).AddComponent<Image>();
        stats.sanityBarCounter = Label("SanityCounter", panel);
        stats.roofBlockageIntegrityCounter = Label("RoofCounter", panel);
        stats.resourceUpdater = Label("ResourceUpdater", panel, "", true);
        stats.sanityUpdater = Label("SanityUpdater", panel, "", true);
        stats.roofBlockageIntegrityUpdater = Label("RoofUpdater", panel, "", true);
        stats.spaceToContinue = Label("SpaceToContinue", panel, "Press space to continue", true);
        game.endDayStats = stats;

        // Unity fixes no wake order between objects: here the buttons wake before their details.
        GameObject map = Make("MapBG");
        Fader(map);
        MapControl mapControl = map.AddComponent<MapControl>();
        mapControl.enabled = false;
        Apartment button1 = MapButton(map, "Flat 1", true), button2 = MapButton(map, "Flat 2", false);
        button1.apartmentDetail = Detail(map, "Flat 1");
        button2.apartmentDetail = Detail(map, "Flat 2");
        button1.GetComponent<Button>().navigation = new Navigation { selectOnDown = button2.GetComponent<Button>() };
        button2.GetComponent<Button>().navigation = new Navigation { selectOnUp = button1.GetComponent<Button>() };
        mapControl.startApartment = button1;
        mapControl.apartmentLookups.Add(new MapControl.ApartmentLookupValue { physicalApartmentName = "Flat 1", mapApartment = button1 });
        mapControl.apartmentLookups.Add(new MapControl.ApartmentLookupValue { physicalApartmentName = "Flat 2", mapApartment = button2 });

        // Rooms stand side by side; the Bedroom is one view wide.
        GameObject apartments = Make("Apartments");
        GameObject flat1 = Make("Flat 1", apartments);
        PhysicalApartment home = flat1.AddComponent<PhysicalApartment>();
        Room bedroom = MakeRoom("Bedroom", flat1, 0f, 17.78f, false, true);
        Room livingRoom = MakeRoom("Living Room", flat1, 100f, 40f, true, false);
        home.startRoom = bedroom;
        home.mainStartPoint = Make("MainStartPoint", bedroom.gameObject, -4.5f).transform;
        Fitting(bedroom, "Bed", -7f, TYPE.SLEEP);
        Defence(bedroom, "Bedroom Window", -2f);
        ActionTrigger checklist = Fitting(bedroom, "Checklist", 0.5f, TYPE.POP_UP, "Read the checklist");
        checklist.popUp = checklistPopUp;
        game.checklistTrigger = checklist.gameObject;
        checklist.gameObject.SetActive(false);
        Fitting(bedroom, "Radio", 3f, TYPE.TIME_WASTE, "Listen to the radio (Consumes 1 Hour)");
        Doorway(bedroom, 8f, livingRoom, Make("Living Room Entry", livingRoom.gameObject, -17f).transform);
        Doorway(livingRoom, -19f, bedroom, Make("Bedroom Entry", bedroom.gameObject, 5.5f).transform);
        Fitting(livingRoom, "Fuse Box", -14.5f, TYPE.MAINTENANCE);
        Fitting(livingRoom, "Oven", -12f, TYPE.MAINTENANCE);
        Fitting(livingRoom, "Refrigerator", -9.5f, TYPE.MAINTENANCE);
        Fitting(livingRoom, "Front Door", -7f, TYPE.EXPLORE);
        ActionTrigger pot = Fitting(livingRoom, "Plant Pot", -4.5f, TYPE.PICKUP, "Look under the plant pot");
        pot.pickup = Game.PICKUPS.FRONT_DOOR_KEY;
        game.keyTrigger = pot.gameObject;
        pot.gameObject.SetActive(false);
        Defence(livingRoom, "Living Room Window", -2f);
        Defence(livingRoom, "Kitchen Window", 0.5f);
        Defence(livingRoom, "Back Door", 3f);
        Fitting(livingRoom, "TV", 5.5f, TYPE.TIME_WASTE, "Watch TV (Consumes 1 Hour)");
        Fitting(livingRoom, "Piano", 8f, TYPE.TIME_WASTE, "Play the piano (Consumes 1 Hour)");
        Fitting(livingRoom, "Books", 10.5f, TYPE.TIME_WASTE, "Read a book (Consumes 1 Hour)");
        Fitting(livingRoom, "Cards", 13f, TYPE.TIME_WASTE, "Play patience (Consumes 1 Hour)");

        GameObject flat2 = Make("Flat 2", apartments);
        PhysicalApartment neighbours = flat2.AddComponent<PhysicalApartment>();
        Room hall = MakeRoom("Flat 2 Hall", flat2, 200f, 17.78f, false, false);
        neighbours.startRoom = hall;
        neighbours.mainStartPoint = Make("Flat 2 Start", hall.gameObject, -3f).transform;
        Fitting(hall, "Flat 2 Front Door", -6f, TYPE.EXPLORE, "", "Front Door");
        Fitting(hall, "The Millers", 2f, TYPE.FAMILY, "Protect the Millers tonight");

        GameObject playerObject = Make("Player");
        Player player = playerObject.AddComponent<Player>();
        player.movementSpeed = 4f;
        player.currentRoom = bedroom;
        player.currentApartment = home;
        Box(playerObject, 1f, false);
        GameObject sprite = Make("Sprite", playerObject);
        Sprite(sprite, 1f);
        sprite.AddComponent<Animator>();
        cameraScript.currentRoom = bedroom;
    }
}
