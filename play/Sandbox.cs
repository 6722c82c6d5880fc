// The sandbox scenes, each holding its controller, a main camera and what its scripts read.
using SmoothMoves;
using UnityEngine;

static class Sandbox
{
    /// <summary>
    /// Program checks the scene argument against this list, plus "main", before building anything.
    /// </summary>
    public static readonly string[] Scenes = { "playground", "test-table", "test-effect", "test-monster", "test-player", "test-item", "input-recorder" };

    public static void Create(string scene)
    {
        // Every sandbox scene gets the same camera the main scene has: tagged MainCamera, at z
        // -10.
        GameObject camera = Build.Object("Main Camera", null, 0f, 0f, -10f);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        switch (scene)
        {
            case "playground":
                // The playground is a reduced stage: no generator, no boss, and a bare Player
                // without a trigger, sword or heal effect.
                Build.Object("Animation Manager").AddComponent<AnimationManager>();
                GameObject stage = Build.Object("Stage");
                stage.AddComponent<DMStage>();
                stage.AddComponent<DMAccelerator>();
                Build.Object("Player").AddComponent<DMPlayer>();
                Build.Object("Playground").AddComponent<DMPlaygroundController>();
                break;
            case "test-table":
                Build.Object("Test").AddComponent<DMTestController>();
                break;
            case "test-effect":
                Build.Object("Animation Manager").AddComponent<AnimationManager>();
                Build.Object("Test").AddComponent<DMTestEffectController>();
                break;
            case "test-monster":
                Build.Object("Test").AddComponent<DMTestMonsterController>();
                break;
            case "test-player":
                Build.Object("Test").AddComponent<DMTestPlayerController>();
                break;
            case "test-item":
                Build.Object("Test").AddComponent<DMTestItemController>();
                break;
            // The input recorder builds Character and InputController only, with none of the DM
            // objects.
            case "input-recorder":
                Build.Object("Character").AddComponent<Character>();
                Build.Object("Input Controller").AddComponent<InputController>();
                break;
        }
    }
}
