/*
 * A trigger marker that registers with the Scene on its parent. When a "Cycle" collider enters
 * after hittedHero has been set, it asks Game once to create the next scene. For link scenes it
 * also schedules releaseNormalScenes(false) through IceTimer. reset clears both flags for reuse.
 */
using UnityEngine;
using System;

public class SceneFlag : MonoBehaviour
{
    [HideInInspector]
    public bool hittedHero;
    [HideInInspector]
    public bool cycled;

    private Scene scene;

    private void Awake()
    {
        scene = transform.parent.GetComponent<Scene>();
        if (scene != null && !scene.sceneFlags.Contains(this))
            scene.sceneFlags.Add(this);

        // Disabled at once; trigger callbacks still reach disabled components.
        this.enabled = false;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.name.Equals("Cycle"))
        {
            checkCreateScene();
        }
    }

    public void reset()
    {
        hittedHero = false;
        cycled = false;
    }

    public void checkCreateScene()
    {
        // cycled ensures the next scene is created only once until reset.
        if (!cycled && hittedHero)
        {
			Game.instance.hero.sceneFlagCreated ();
            cycled = true;        

            Game.instance.createNextScene(scene);
            if (Game.instance.isLinkScene(scene.name))
            {
				IceTimer.Start(0.5f, 1, null, delegate() {
					Game.instance.releaseNormalScenes(false);
				});
            }
        }
    }
}
