// The main scene, built in code as Unity would load it: every object, field, name and tag the
// scripts read, active at load as in the saved scene, and buttons wired as their onClick lists.
using System.Collections.Generic;
using SmartLocalization;
using SmoothMoves;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

static class MainScene
{
    public static void Create()
    {
        // Every scene starts with a camera like this one: tagged MainCamera, at z -10, and with no
        // parent. Here the camera also carries vibration and three image effects.
        GameObject camera = Build.Object("Main Camera", null, 0f, 0f, -10f);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<Vibration>();
        camera.AddComponent<BlurOptimized>();
        // Grayscale and bloom are added but disabled, so of the three image effects only the blur
        // is on at load.
        camera.AddComponent<Grayscale>().enabled = false;
        camera.AddComponent<BloomOptimized>().enabled = false;

        Build.Object("Animation Manager").AddComponent<AnimationManager>();

        GameObject controller = Build.Object("Main Controller");
        // The controller object carries the main controller together with game services, store,
        // timer, ad and input. gameServices is wired to the DMGameServices on this same object.
        DMMainController main = controller.AddComponent<DMMainController>();
        main.gameServices = controller.AddComponent<DMGameServices>();
        controller.AddComponent<DMStoreManager>();
        controller.AddComponent<DMTimer>();
        controller.AddComponent<DMAd>();
        DMInput input = controller.AddComponent<DMInput>();
        // Each action responds to any key in its list. Up is the up arrow or W, down is the down
        // arrow or S, and fever is Space alone.
        input.upButtons = new List<KeyCode> { KeyCode.UpArrow, KeyCode.W };
        input.downButtons = new List<KeyCode> { KeyCode.DownArrow, KeyCode.S };
        input.feverButtons = new List<KeyCode> { KeyCode.Space };

        GameObject stage = Build.Object("Stage");
        DMStage dmStage = stage.AddComponent<DMStage>();
        stage.AddComponent<DMGenerator>();
        stage.AddComponent<DMAccelerator>();
        // The hero stands at the root rather than under Stage, and the DMPlayer returned here is
        // not kept in any field.
        Hero();
        // The boss is built inactive and is reached only through the stage's Boss field.
        dmStage.Boss = boss();

        // Each layer is a one-element array holding the sprite renderer of a scrolling object. The
        // background uses ScrollRatio 0.2 and the middle layer uses 0.5.
        main.backgroundImages = new[] { background("Background", 0.2f) };
        main.middleImages = new[] { background("Middle", 0.5f) };
        // The out parameter hands main the DMStatusPanel component, while the UI controller keeps
        // the panel's RectTransform in its own statusPanel field.
        main.UI = ui(main, out main.statusPanel);
    }

    /// <summary>
    /// The hero with its trigger in front, which fires the sword, and the sword, which reaches a
    /// monster in the trigger only when enlarged.
    /// </summary>
    public static DMPlayer Hero()
    {
        // The heal effect is a child with a single non-looping "Action" clip (loops 0), and it is
        // inactive at load.
        GameObject hero = Build.Object("Player");
        DMPlayer player = hero.AddComponent<DMPlayer>();
        GameObject heal = Build.Object("Heal", hero.transform);
        player.HealAnimation = Build.Bones(heal, 0, "Action");
        heal.SetActive(false);

        // The trigger box sits 1.4 ahead on x and is 0.6 by 0.6, so it spans x 1.1 to 1.7. The
        // sword box is 1 wide, scaled to 0.8, and centred at 0.3, so it spans -0.1 to 0.7. Its
        // right edge reaches 1.1 only once its x scale is at least 1.6, since 0.3 + 1.6 × 0.5 =
        // 1.1.
        GameObject trigger = Build.Object("Trigger", hero.transform, 1.4f);
        Build.Trigger(trigger, 0.6f, 0.6f);
        trigger.AddComponent<DMTriggerCollider>();

        GameObject sword = Build.Object("Sword", hero.transform, 0.3f);
        sword.transform.localScale = new Vector3(0.8f, 1f, 1f);
        Build.Trigger(sword, 1f, 0.6f);
        sword.AddComponent<DMSwordCollider>();
        return player;
    }

    static DMBoss boss()
    {
        // The boss waits 2 units to the right of DMGuide.Spawn.x. Its tag "Boss" is what code
        // looking it up by tag would find.
        GameObject go = Build.Object("Boss", null, DMGuide.Spawn.x + 2f);
        go.tag = "Boss";
        DMBoss boss = go.AddComponent<DMBoss>();
        boss.BoneAnimations = new List<BoneAnimation>();
        // This builds "Boss Skin 1" and "Boss Skin 2", each with five clips; the first two, Stay
        // and Run, loop. The cursor has one looping clip.
        for (int i = 1; i <= 2; i++)
            boss.BoneAnimations.Add(Build.Bones(Build.Object("Boss Skin " + i, go.transform), 2, "Stay", "Run", "Fire", "Be Hit", "Die"));
        boss.Cursor = Build.Bones(Build.Object("Cursor", go.transform), 1, "Action");
        go.SetActive(false);
        return boss;
    }

    static SpriteRenderer background(string name, float scrollRatio)
    {
        // At z 10 the layer lies 20 units in front of the camera at z -10. It repeats and never
        // disappears, so it scrolls forever.
        GameObject go = Build.Object(name, null, 0f, 0f, 10f);
        DMScroller scroller = go.AddComponent<DMScroller>();
        scroller.IsRepeating = true;
        scroller.IsDisappearing = false;
        scroller.ScrollRatio = scrollRatio;
        return go.AddComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Every main button calls main.PressedButton with its own object name as the argument. The
    /// caption key is "Label." plus the name with its first letter uppercased, so "start" gives
    /// "Label.Start" and "main" gives "Label.Main". An empty name would throw on name[0].
    /// </summary>
    static Button mainButton(string name, Transform parent, DMMainController main)
    {
        return Build.Button(name, parent, main, "PressedButton", name, "Label." + char.ToUpper(name[0]) + name.Substring(1));
    }

    /// <summary>
    /// With a key, the panel gets a caption child named after it plus " caption". Without a key it
    /// is a bare rect.
    /// </summary>
    static RectTransform panel(string name, Transform parent, string captionKey = null)
    {
        RectTransform rect = Build.Rect(name, parent);
        if (captionKey != null) Build.Label(name + " caption", rect, captionKey);
        return rect;
    }

    static DMUIController ui(DMMainController main, out DMStatusPanel statusPanel)
    {
        // Both titles are world objects outside the canvas, at y 1.5 and y -1. Only the main title
        // has a sprite renderer.
        GameObject title = Build.Object("Main Title", null, 0f, 1.5f);
        title.AddComponent<SpriteRenderer>();
        GameObject cursorTitle = Build.Object("Cursor Title", null, 0f, -1f);

        RectTransform canvas = Build.Rect("Canvas", null);
        canvas.gameObject.AddComponent<Canvas>();
        DMUIController ui = canvas.gameObject.AddComponent<DMUIController>();
        ui.MainTitle = title;
        ui.CursorTitle = cursorTitle;
        ui.blackScreen = Build.Image("Black Screen", canvas);
        ui.whiteScreen = Build.Image("White Screen", canvas);
        // At load the black screen is shown and the white screen is hidden.
        ui.whiteScreen.gameObject.SetActive(false);

        ui.startButton = (RectTransform)mainButton("start", canvas, main).transform;
        ui.rankingButton = (RectTransform)mainButton("ranking", canvas, main).transform;
        ui.heroesButton = (RectTransform)mainButton("heroes", canvas, main).transform;
        ui.upgradeButton = (RectTransform)mainButton("upgrade", canvas, main).transform;
        ui.settingsButton = (RectTransform)mainButton("settings", canvas, main).transform;
        ui.storeButton = (RectTransform)mainButton("store", canvas, main).transform;
        ui.pauseButton = (RectTransform)mainButton("pause", canvas, main).transform;
        // The home button's object is named "main", so its click passes "main" and its caption key
        // is "Label.Main".
        ui.homeButton = (RectTransform)mainButton("main", canvas, main).transform;
        ui.backButton = (RectTransform)mainButton("back", canvas, main).transform;

        ui.stagePanel = panel("Stage Panel", canvas, "Label.Stage");
        DMStagePanel stagePanel = ui.stagePanel.gameObject.AddComponent<DMStagePanel>();
        stagePanel.stageLabel = Build.Label("stage", ui.stagePanel);
        // There are two stage buttons, "-" with amount -1 and "+" with amount +1, under the stage
        // label.
        stagePanel.buttons = new[] { stageButton("stage-minus", ui.stagePanel, -1), stageButton("stage-plus", ui.stagePanel, 1) };

        ui.goldPanel = panel("Gold Panel", canvas);
        ui.goldPanel.gameObject.AddComponent<DMGoldPanel>().goldLabel = Build.Label("gold", ui.goldPanel);
        // Gold Target is placed at (-5.5, 3.2) inside the gold panel, and no field holds it.
        Build.Rect("Gold Target", ui.goldPanel).localPosition = new Vector3(-5.5f, 3.2f, 0f);

        ui.statsPanel = panel("Stats Panel", canvas);
        DMStatPanel stats = ui.statsPanel.gameObject.AddComponent<DMStatPanel>();
        stats.heroStatusLabel = Build.Label("hero status", ui.statsPanel, "Label.HeroStatus");
        stats.hpLabel = Build.Label("hp", ui.statsPanel);
        stats.attackLabel = Build.Label("attack", ui.statsPanel);
        stats.defenseLabel = Build.Label("defense", ui.statsPanel);
        stats.freeGiftInLabel = Build.Label("free gift in", ui.statsPanel);
        stats.freeGiftTimeLeftLabel = Build.Label("free gift time", ui.statsPanel);

        ui.feverPanel = panel("Fever Panel", canvas);
        DMFeverPanel fever = ui.feverPanel.gameObject.AddComponent<DMFeverPanel>();
        fever.FeverButton = Build.Button("fever", ui.feverPanel, fever, "PressedFeverButton", null, "Label.Fever");
        fever.FeverBar = Build.Image("fever bar", ui.feverPanel);
        // CursorFever is a bare rect inside the fever panel, kept as a GameObject.
        ui.CursorFever = Build.Rect("Cursor Fever", ui.feverPanel).gameObject;

        ui.statusPanel = panel("Status Panel", canvas);
        statusPanel = ui.statusPanel.gameObject.AddComponent<DMStatusPanel>();
        statusPanel.stageLabel = Build.Label("status stage", ui.statusPanel);
        statusPanel.hpBar = Build.Image("hp bar", ui.statusPanel);
        statusPanel.comboPointBar = Build.Image("combo bar", ui.statusPanel);
        // The ending-condition component shares the status panel's object with DMStatusPanel.
        ui.statusPanel.gameObject.AddComponent<DMEndingConditionPanel>().endingConditionLabel = Build.Label("ending condition", ui.statusPanel);

        ui.pausePanel = panel("Pause Panel", canvas, "Label.Pause");
        // Resume and quit are not stored in fields. Their clicks reach main.PressedButton with
        // "resume" or "quit".
        mainButton("resume", ui.pausePanel, main);
        mainButton("quit", ui.pausePanel, main);

        ui.clearPanel = panel("Clear Panel", canvas, "Label.Clear");
        // The same after-game layout is built twice, once under the clear panel and once under the
        // game-over panel.
        Menus.AfterGamePanel(ui.clearPanel);
        ui.gameOverPanel = panel("Game Over Panel", canvas, "Label.GameOver");
        Menus.AfterGamePanel(ui.gameOverPanel);
        ui.loadingPanel = panel("Loading Panel", canvas, "Label.Loading");

        ui.currentStageSpecialPanel = panel("Current Stage Special Panel", canvas);
        string[] specials = { DMStage.SpecialNoPotionKey, DMStage.Special2XSpeedKey, DMStage.Special100KillKey, DMStage.SpecialNoControlKey, DMStage.SpecialBossKey };
        // ConvertAll keeps the order, so All[i] is the image named after specials[i].
        ui.currentStageSpecialPanel.gameObject.AddComponent<DMCurrentStageSpecialPanel>().All =
            System.Array.ConvertAll(specials, special => Build.Image(special, ui.currentStageSpecialPanel));

        ui.heroesPanel = Menus.HeroesPanel(canvas);
        ui.upgradePanel = Menus.UpgradePanel(canvas);
        ui.storePanel = Menus.StorePanel(canvas);

        ui.settingsPanel = panel("Settings Panel", canvas, "Label.Settings");
        // Each icon is a child of its button, so it moves and hides with that button.
        ui.EffectIcon = Build.Image("sound icon", mainButton("sound", ui.settingsPanel, main).transform);
        ui.MusicIcon = Build.Image("music icon", mainButton("music", ui.settingsPanel, main).transform);
        foreach (string name in new[] { "languages", "credit", "prologue", "rate", "facebook" }) mainButton(name, ui.settingsPanel, main);
        // These two buttons call methods on the UI controller instead of the main controller.
        ui.AddGoldButton = Build.Button("add-gold", ui.settingsPanel, ui, "DebugAddGold", null, "Label.AddGold");
        ui.ResetButton = Build.Button("reset", ui.settingsPanel, ui, "DebugResetData", null, "Label.Reset");

        ui.languagesPanel = panel("Languages Panel", canvas, "Label.Languages");
        // One button is made per supported language and named "language-" plus the code, and it
        // passes that code on click. It has no key, so no DMText is added and the English name set
        // here stays as the caption.
        foreach (SmartCultureInfo language in LanguageManager.Instance.GetSupportedLanguages())
            Build.Button("language-" + language.languageCode, ui.languagesPanel, main, "PressedLanguageItem", language.languageCode).GetComponent<Text>().text = language.englishName;

        ui.creditPanel = panel("Credit Panel", canvas, "Label.Credit");
        Build.Label("credit text", ui.creditPanel, "Label.CreditText");
        ui.prologuePanel = panel("Prologue Panel", canvas, "Label.Prologue");
        Build.Label("prologue text", ui.prologuePanel, "Label.PrologueText");
        return ui;
    }

    static DMStageButton stageButton(string name, Transform parent, int amount)
    {
        // The stage button has a Text but no Button component. Its caption is "+" for a positive
        // amount and "-" otherwise, so 0 would show "-".
        DMStageButton button = Build.Label(name, parent).gameObject.AddComponent<DMStageButton>();
        button.GetComponent<Text>().text = amount > 0 ? "+" : "-";
        button.amount = amount;
        return button;
    }
}
