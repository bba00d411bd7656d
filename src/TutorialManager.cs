using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Instance reference to Tutorial Manager
	/// </summary>
	[HideInInspector]
	public static TutorialManager current;

	/// <summary>
	/// Parent object of children (tutorials) to be toggled.
	/// </summary>
	public GameObject TutorialObjects;

	void Awake()
	{
		current = this;
		TutorialObjects.SetActive(false);
	}

	public void ActivateTutorials()
	{
		if (TutorialObjects != null)
			TutorialObjects.SetActive(true);
	}
}
