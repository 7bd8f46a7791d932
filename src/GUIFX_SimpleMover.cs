/*
 * Slides pooled UI rects horizontally while fading them, then returns them to their stored start
 * state so they can be moved again. Initialize must run first: it records each rect's start
 * position and Image colour and either moves once or starts a coroutine that triggers moves at
 * random intervals. A per-rect busy flag, set when a tween starts and cleared in the completion
 * callback, keeps a rect from being launched twice.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GUIFX_SimpleMover : MonoBehaviour
{
    // triggers a simple horizontal rect mover from left to right
    [SerializeField] Vector2 _moveExtends = new Vector2(530, 80);
    [SerializeField] float _movetime = 1.7f;
    [SerializeField] float _spawnDelayRandomization = 0.3f;

    [SerializeField] RectTransform[] _rectsToMove;
    private float _randomWaitTime;
    private bool[] _isMoving;
    private Vector3[] _rectsStartPos;

    private Color[] _rectsStartColors;
    private Coroutine _randomTriggerRoutine;

    void OnDisable()
    {
        if (_randomTriggerRoutine != null)
        {
            StopCoroutine(_randomTriggerRoutine);
            _randomTriggerRoutine = null;
        }
    }

    /// <summary>
    /// pOneShot true moves one batch immediately; false starts the endless random loop, which
    /// OnDisable stops.
    /// </summary>
    public void Initialize(bool pOneShot)
    {
        _isMoving = new bool[_rectsToMove.Length];
        _rectsStartPos = new Vector3[_rectsToMove.Length];
        _rectsStartColors = new Color[_rectsToMove.Length];

        for (int i = 0; i < _isMoving.Length; i++)
        {
            _isMoving[i] = false;
            _rectsStartPos[i] = _rectsToMove[i].localPosition;
            _rectsStartColors[i] = _rectsToMove[i].GetComponent<Image>().color;
        }

        if (pOneShot)
            MoveARect();
        else
            _randomTriggerRoutine = StartCoroutine(RandomTrigger());
    }

    void MoveARect()
    {
        // Integer Random.Range excludes its upper bound, so this is 1 or 2 rects per call; if
        // fewer idle rects exist, all idle ones move.
        int moveAmount = UnityEngine.Random.Range(1, 3);
        for (int i = 0; i < _rectsToMove.Length; i++)
        {
            if (!_isMoving[i])
            {
                _isMoving[i] = true;
                // Copy of the index so the completion lambda resets this rect and not the loop's
                // final value of i.
                int tempNumber = i;
                _rectsToMove[i].DOLocalMoveX(_moveExtends.x, _movetime).SetEase(Ease.Linear).SetDelay(UnityEngine.Random.Range(0f, _spawnDelayRandomization)).OnComplete(() =>
                {
                    PutRectBackToPool(tempNumber);
                });
                // Fades in to the recorded start alpha, then fades out over the last 0.5 s: with
                // _movetime 1.7 the fade-out starts at 1.2 s, clamped to 0 for shorter move times.
                _rectsToMove[i].GetComponent<Image>().DOFade(_rectsStartColors[i].a, 0.2f);
                _rectsToMove[i].GetComponent<Image>().DOFade(0, 0.5f).SetDelay(Mathf.Max(_movetime - 0.5f, 0));

                moveAmount--;
                if (moveAmount == 0)
                    return;
            }
        }
    }

    void PutRectBackToPool(int pIndex)
    {
        _rectsToMove[pIndex].localPosition = _rectsStartPos[pIndex];
        _rectsToMove[pIndex].GetComponent<Image>().color = _rectsStartColors[pIndex];
        _isMoving[pIndex] = false;
    }

    private IEnumerator RandomTrigger()
    {
        while(true)
        {
            // Float range, so waits fall anywhere from 1 to 10 seconds between batches.
            _randomWaitTime = UnityEngine.Random.Range(1f, 10f);
            yield return new WaitForSeconds(_randomWaitTime);
            MoveARect();
        }


    }
}
