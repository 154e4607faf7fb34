/*
 * While the button stays held, this invokes the level-up button's click every 0.025 seconds,
 * skipping ticks while the button is disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIZombieLevelUPEventTrigger : UILevelUPButtonEventTrigger
{

	public override IEnumerator OnHoldButton()
	{
		while(IsButtonHold)
		{
			if (LevelUPButton.enabled)
			{
				LevelUPButton.onClick.Invoke();
			}
			yield return new WaitForSeconds(0.025f);
		}
	}

}
