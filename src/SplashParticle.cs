/*
 * Sets the version label, then takes two emitters from the pool and configures them: a large,
 * faint cloud layer and a dense, opaque spark layer.
 */
using UnityEngine;

public class SplashParticle : MonoBehaviour {
	public UILabel versionLabel;
	
	private void Start () {
		// Appends ProfileController.VersionID to a fixed notice string.
		this.versionLabel.text = "(c) 2014 NORTHWIND STUDIO INC v "+ProfileController.VersionID;
		
		KJEmitter e = KJActivePool.GetNewOf<KJEmitter> ("KJEmitter");
		e = KJActivePool.GetNewOf<KJEmitter> ("KJEmitter");
		e.Deploy (new Vector3 (-400, -1300, 0));
		e.SetRadius (500);
		e.SetDecay (1.2f, 0.0f, 0);
		e.SetScale (4.0f);
		e.SetDirection (0.75398225f, 0, 0);
		// Start alpha 0.3 keeps the cloud layer faint.
		e.SetColor (new Color (1f, 0.6f, 0.1f, 0.3f), new Color (1f, 0, 0, 0));
		e.SetEmissionRate (2);
		e.SetGraphic (KJParticleGraphic.Type.Cloud);
		e.SetPower (1300, 500, 0);
		e.SetChangeSize (false, false);
		e.SetSpawnBox (600, 200);
		e.SetOffset (Vector3.up*900);
		e.SetRandomRotation ();
		
		e = KJActivePool.GetNewOf<KJEmitter> ("KJEmitter");
		e.Deploy (new Vector3 (-100, -500, 0));
		e.SetRadius (500);
		e.SetDecay (1.2f, 0.6f, 0);
		e.SetScale (1.0f);
		e.SetDirection (0.75398225f, 0, 0);
		e.SetColor (new Color (1f, 0.6f, 0.1f, 1.0f), new Color (1f, 0, 0, 1));
		// An emission rate of 60, against 2 for the clouds, makes the sparks much denser.
		e.SetEmissionRate (60);
		e.SetOffset (new Vector3 (0,-300,0));
		e.SetGraphic (KJParticleGraphic.Type.Spark);
		e.SetPower (800, 700, 0);
		e.SetDecceleration (.95f, .05f, 0);
		e.SetSpawnBox (900, 200);
		e.SetOffset (Vector3.up*200);
	}
}
