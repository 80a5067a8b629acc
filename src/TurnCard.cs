/*
 * Controls one card in a matching game. A click claims the first empty slot in the shared
 * selection arrays on manager.gm and flips the card face up. A timer then turns it back and frees
 * its slot unless the card is matched. Update turns the two flip flags into starting or stopping
 * the rotation coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TurnCard : MonoBehaviour
{
	public bool isSelected;
	public bool isMatched; 
	public bool isFlippedOver;
	public bool isFlippedBack;
	public int timeDurationCard = 5;
	public string cardName;
	public int selectIndex = -1;
	public int cardIndex = -1; 
	public float currentTimeCard;
	GameManager manager;
	bool flipOverRunning;
	bool flipBackRunning;

	IEnumerator FlipOver()
	{
		// The angle runs from 0 to 180 in steps of 9, which gives 21 frames, one per yield.
		for (int i = 0; i <= 180; i += 9) {
			transform.rotation = Quaternion.Euler (0, i, 0);
			yield return null;
		}
		isFlippedOver = false;
		isSelected = true;
		yield return null;
	}

	IEnumerator FlipBack()
	{
		for (int i = 180; i >= 0; i -= 9) {
			transform.rotation = Quaternion.Euler (0, i, 0);
			yield return null;

		}
		isFlippedBack = false;
		isSelected = false;
		// Only a card that still holds a selection slot clears twoSelected.
		if (selectIndex > -1)
		{
			selectIndex = -1;
			manager.gm.twoSelected = false;
		}
		yield return null;
	}

	void Start()
	{
		manager = GameManager.Instance;
	
	}

	void Update()
	{

		// The time limit is re-read every frame: START uses the view time and PLAY uses the turn
		// time.
		if (Enumerations.gameState == Enumerations.e_GameState.START || Enumerations.gameState == Enumerations.e_GameState.PLAY) {
			if (isSelected) {
				if (Enumerations.gameState == Enumerations.e_GameState.START) {
					timeDurationCard = Grid.maxViewTime;
				}
				if (Enumerations.gameState == Enumerations.e_GameState.PLAY) {
					timeDurationCard = Grid.maxTurnTime;
				}
				// For example, with a limit of 5 the card stays face up until more than 5 seconds
				// of frame time have added up.
				if (currentTimeCard <= timeDurationCard) {
					currentTimeCard += Time.deltaTime;
				} else {
					isFlippedBack = true;
					currentTimeCard = 0.0f;
					// The slot is cleared only if it still holds this card's index, so a slot
					// already taken by another card is left alone.
					if (selectIndex > -1 && manager.gm.selectedIndexes [selectIndex] == cardIndex) {
						manager.gm.cardsSelected [selectIndex] = string.Empty;
						manager.gm.selectedIndexes [selectIndex] = -1;
					}
				}
			} 
		}

		// The running flags store the previous frame's state, so each coroutine starts only when
		// its flag turns on.
		if (isFlippedOver && !flipOverRunning)
			StartCoroutine ("FlipOver");
		else if (!isFlippedOver)
			StopCoroutine ("FlipOver");
		flipOverRunning = isFlippedOver;
		// A matched card never starts FlipBack, and a FlipBack that is already running is stopped.
		if (isFlippedBack && !isMatched && !flipBackRunning)
			StartCoroutine ("FlipBack");
		else if (!isFlippedBack || isMatched)
			StopCoroutine ("FlipBack");
		flipBackRunning = isFlippedBack && !isMatched;


	}

	void OnMouseDown()
	{
		if (Enumerations.gameState == Enumerations.e_GameState.PLAY || Enumerations.gameState == Enumerations.e_GameState.SELECT ) {
			if (Input.GetMouseButtonDown (0)) {

				if (!isFlippedOver && !isSelected) {
					Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
					// The ray result changes only currentClickPos, which is this card's position
					// moved 1 unit toward negative z.
					if (Physics.Raycast (ray)) {
						GameManager.Instance.currentClickPos = transform.position;
						GameManager.Instance.currentClickPos.z -= 1f;
					}
					// If no slot is empty, selectIndex keeps its current value.
					for (int i = 0; i < manager.gm.cardsSelected.Length; i++) {
						if (manager.gm.cardsSelected [i] == string.Empty) {
							manager.gm.cardsSelected [i] = cardName;
							manager.gm.selectedIndexes[i] = cardIndex;
							selectIndex = i;
							break;
						}
					}
					// The slot is claimed even when twoSelected is true; only the flip and the
					// SELECT state are skipped.
					if (manager.gm.twoSelected == false) {

						isFlippedOver = true;
						Enumerations.gameState = Enumerations.e_GameState.SELECT;
					}
				}
			}
		}
	}
}
