/*
 * Forwards each parameterless method to the method of the same name on the Boss singleton. The
 * methods are private, take no arguments and do nothing else, which is the form Unity uses to call
 * methods by name. Anything on this object that sends these names therefore drives the boss's
 * attack, flight, hurt and appear steps.
 */
using UnityEngine;

public class Group : MonoBehaviour {
	/// <summary>
	/// Unity creates the component itself, and this constructor sets no state.
	/// </summary>
	public Group () {}

	void AttackRight () {
		Boss.instance.AttackRight ();
	}

	void AttackRightOver () {
		Boss.instance.AttackRightOver ();
	}

	void AttackLeft () {
		Boss.instance.AttackLeft ();
	}

	void AttackLeftOver () {
		Boss.instance.AttackLeftOver ();
	}

	void AttackDouble () {
		Boss.instance.AttackDouble ();
	}

	void AttackDoubleOver () {
		Boss.instance.AttackDoubleOver ();
	}

	void FlyPose () {
		Boss.instance.FlyPose ();
	}

	void Fly () {
		Boss.instance.Fly ();
	}

	void Hurt () {
		Boss.instance.Hurt ();
	}

	void Appear () {
		Boss.instance.Appear ();
	}

	void AttackPrepare () {
		Boss.instance.AttackPrepare ();
	}

	void AttackRetreat () {
		Boss.instance.AttackRetreat ();
	}

	void AttackFly () {
		Boss.instance.AttackFly ();
	}

	void AttackNear () {
		Boss.instance.AttackNear ();
	}

	void Skydive () {
		Boss.instance.Skydive ();
	}
}
