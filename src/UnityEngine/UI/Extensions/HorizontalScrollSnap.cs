/*
 * Snaps a horizontal ScrollRect to whole pages, one per child of its content. Start records each
 * child's snap position. A drag records its start position, frame count and current page. On
 * release, a quick and long swipe moves one page; otherwise the neighbouring page in the drag
 * direction is chosen. Update then eases the content toward the chosen target, and every page
 * change updates optional pagination toggles and raises onPageChange.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// UnityEvent carrying the new page index, serializable so that listeners can be set in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class ScrollEvent : UnityEvent<int>
    {
    }

    [RequireComponent(typeof(ScrollRect))]
    [AddComponentMenu("UI/Extensions/Horizontal Scroll Snap")]
    public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {
        private Transform _screensContainer;
        private bool _fastSwipeTimer = false;
        private int _fastSwipeCounter = 0;
        /// <summary>
        /// One snap position per child: the content localPosition that brings that child into view,
        /// its negated x with y and z zeroed.
        /// </summary>
        private List<Vector3> _positions;
        private ScrollRect _scroll_rect;
        private Vector3 _lerp_target;
        private bool _lerp;
        private int _currentScreen = -1;
        private int _screens = 1;
        /// <summary>
        /// Content width in whole units, used by CurrentScreen to turn an offset into a page index.
        /// </summary>
        private int _containerSize;
        /// <summary>
        /// Number of frames a swipe may last and still count as fast; at 60 frames per second that
        /// is about half a second.
        /// </summary>
        private int _fastSwipeTarget = 30;
        private bool _startDrag = true;
        private Vector3 _startPosition = new Vector3();
        private bool fastSwipe;
        [TooltipAttribute("The gameobject that contains toggles which suggest pagination. (optional)")]
        public GameObject Pagination;
        [TooltipAttribute("Button to go to the next page. (optional)")]
        public GameObject NextButton;
        [TooltipAttribute("Button to go to the previous page. (optional)")]
        public GameObject PrevButton;
        public bool UseFastSwipe = true;
        public int FastSwipeThreshold = 100;
        public ScrollEvent onPageChange;

        // Use this for initialization
        private void Start()
        {
            _scroll_rect = gameObject.GetComponent<ScrollRect>();
            _screensContainer = _scroll_rect.content;
            // The page count is read only here, so children added later get no snap position.
            _screens = _screensContainer.childCount;
            _lerp = false;

            _positions = new List<Vector3>();
            if (_screens > 0)
            {
                for (int i = 0; i < _screens; ++i)
                {
                    Vector3 position = _screensContainer.GetChild(i).localPosition;
                    // Negating x means that moving the content left by a child's offset brings
                    // that child into view; for example, a child at x 800 gives the target -800.
                    position.x = -position.x;
                    position.y = 0f;
                    position.z = 0f;
                    _positions.Add(position);
                }
            }

            _containerSize = (int)_screensContainer.gameObject.GetComponent<RectTransform>().sizeDelta.x;

            if (NextButton)
                NextButton.GetComponent<Button>().onClick.AddListener(() => { NextScreen(); });

            if (PrevButton)
                PrevButton.GetComponent<Button>().onClick.AddListener(() => { PreviousScreen(); });
        }

        // Update is called once per frame
        private void Update()
        {
            if (_lerp)
            {
                // Each frame moves the content 7.5 times deltaTime of the remaining distance, so
                // the motion slows as it nears the target.
                _screensContainer.localPosition = Vector3.Lerp(_screensContainer.localPosition, _lerp_target, 7.5f * Time.deltaTime);

                // Stops once the content is within 0.005 units, because the squared distance is
                // compared with 0.000025.
                if ((_screensContainer.localPosition - _lerp_target).sqrMagnitude < 0.000025f)
                {
                    _lerp = false;
                }
            }

            if (_fastSwipeTimer)
            {
                // Counts frames, not seconds, so the fast-swipe limit depends on the frame rate.
                _fastSwipeCounter++;
            }
        }

        public void NextScreen()
        {
            // Uses the page read from the live content offset rather than the cached one, so the
            // buttons work without a prior drag.
            if (CurrentScreen() < _screens - 1)
            {
                _lerp = true;
                _lerp_target = _positions[CurrentScreen() + 1];

                ChangeBulletsInfo(CurrentScreen() + 1);
            }
        }

        public void PreviousScreen()
        {
            if (CurrentScreen() > 0)
            {
                _lerp = true;
                _lerp_target = _positions[CurrentScreen() - 1];

                ChangeBulletsInfo(CurrentScreen() - 1);
            }
        }

        private void NextScreenCommand()
        {
            // Uses the page cached at drag start, since by release the content has moved and its
            // live offset may round to another page.
            if (_currentScreen < _screens - 1)
            {
                _lerp = true;
                _lerp_target = _positions[_currentScreen + 1];

                ChangeBulletsInfo(_currentScreen + 1);
            }
        }

        private void PrevScreenCommand()
        {
            if (_currentScreen > 0)
            {
                _lerp = true;
                _lerp_target = _positions[_currentScreen - 1];

                ChangeBulletsInfo(_currentScreen - 1);
            }
        }

        private void FindClosestFrom(Vector3 start, System.Collections.Generic.List<Vector3> positions, out int index, out Vector3 target)
        {
            // Despite its name, this picks a neighbour by direction: a position more than 0.1
            // units past the current page's position targets the next or previous page, whatever
            // the distance. It needs _currentScreen to have been set by OnBeginDrag.
            Vector3 current = positions[_currentScreen];

            if (start.x < current.x - 0.1f)
                index = _currentScreen + 1;
            else if (start.x > current.x + 0.1f)
                index = _currentScreen - 1;
            else
                index = _currentScreen;

            // Clamping keeps the end pages in range; for example, moving toward a later page while
            // on the last page stays on it.
            index = Mathf.Clamp(index, 0, positions.Count - 1);
            target = positions[index];
        }

        public int CurrentScreen()
        {
            // The page is the content's left offset as a fraction of its width, multiplied by the
            // page count.
            float absPoz = Math.Abs(_screensContainer.gameObject.GetComponent<RectTransform>().offsetMin.x);
            int result;
            absPoz = Mathf.Clamp(absPoz, 1, _containerSize - 1);

            float calc = (absPoz / _containerSize) * _screens;
            // For example, with width 3000 and 3 pages, offset -1000 gives 1.0, page 1; offset
            // -1500 gives 1.5, which rounds to even, page 2.
            result = (int)Math.Round(calc, 0, MidpointRounding.ToEven);
            return result;
        }

        /// <summary>
        /// Snap Bullet Info for UI Only.
        /// </summary>
        /// <param name="currentScreen"></param>
        private void ChangeBulletsInfo(int currentScreen)
        {
            if (Pagination)
            {
                for (int i = 0; i < Pagination.transform.childCount; i++)
                {
                    // Only the toggle whose index matches is on; toggles beyond the page count
                    // stay off.
                    Pagination.transform.GetChild(i).GetComponent<Toggle>().isOn = currentScreen == i;
                }
            }

            if (onPageChange != null)
                onPageChange.Invoke(currentScreen);
        }

        // Distribute the child objects in their parents
        void DistributePages()
        {
            // Places child i at i times the screen width and sizes each child to this object's
            // rect. With three children on an 800-wide screen, they sit at 0, 800 and 1600.
            int XDist = 0;
            int ScreenWidth = Screen.width;
            int ScreenBuffer = 0;
            int AccumulateSize = 0;

            for (int i = 0; i < _screensContainer.transform.childCount; i++)
            {
                RectTransform ItemChild = _screensContainer.transform.GetChild(i).gameObject.GetComponent<RectTransform>();
                AccumulateSize = ScreenBuffer + (i * ScreenWidth);
                ItemChild.anchoredPosition = new Vector2(AccumulateSize, 0f);
                // Oh this is crazy but basically any sizeDelta set just keep changing the size of the container.
                // So, to make sure when the container gets size changed the width will always be the same
                // I have to manually set it here. 
                ItemChild.sizeDelta = new Vector2(
                    gameObject.GetComponent<RectTransform>().sizeDelta.x,
                    gameObject.GetComponent<RectTransform>().sizeDelta.y);
            }
            //Container size
            XDist = AccumulateSize + (ScreenBuffer * -1);
            // The content's right offset is set to the last child's x, which is 1600 in that
            // example.
            _screensContainer.GetComponent<RectTransform>().offsetMax = new Vector2(XDist, 0);
        }

        /// <summary>
        /// Drag event when the user start dragging. 
        /// </summary>
        /// <param name="eventData"></param>
        public void OnBeginDrag(PointerEventData eventData) {
            // Records where the drag began so that OnEndDrag can measure the travel, and restarts
            // the frame counter.
            _startPosition = _screensContainer.localPosition;
            _fastSwipeCounter = 0;
            _fastSwipeTimer = true;
            _currentScreen = CurrentScreen();
        }

        public void OnEndDrag(PointerEventData eventData) {
            _startDrag = true;
            if (_scroll_rect.horizontal) {
                if (UseFastSwipe) {
                    // A positive diff means the content moved left, toward later pages.
                    float diff = _startPosition.x - _screensContainer.localPosition.x;
                    //If the swipe is quick and we didn't move that long we just snap to the target. 
                    fastSwipe = false;
                    _fastSwipeTimer = false;
                    // A swipe is fast only if it finished within _fastSwipeTarget frames and
                    // travelled more than FastSwipeThreshold; with the defaults, 150 units in 20
                    // frames qualifies.
                    if (_fastSwipeCounter <= _fastSwipeTarget)
                    {
                        if (Math.Abs(_startPosition.x - _screensContainer.localPosition.x) > FastSwipeThreshold) {
                            fastSwipe = true;
                        }
                    }
                    // check if the user just swipe in a short burst. 
                    if (fastSwipe) {
                        if (diff > 0) {
                            NextScreenCommand();
                        } else {
                            PrevScreenCommand();
                        }
                    } else {
                        //moving back to the current screen. 
                        _lerp = true;
                        int target_index;

                        // The snap target comes from the release position relative to the page
                        // cached at drag start.
                        FindClosestFrom (_screensContainer.localPosition, _positions, out target_index, out _lerp_target);
                        ChangeBulletsInfo(target_index);
						_currentScreen = target_index;
                    }
                } else {
                    //calculate which screen we are closest to and lerp to it.
                    _lerp = true;
					int target_index;
					FindClosestFrom (_screensContainer.localPosition, _positions, out target_index, out _lerp_target);
					_currentScreen = target_index;
					ChangeBulletsInfo (target_index);
                }
            }
        }

        public void OnDrag(PointerEventData eventData) {
            //If we we're dragging while the scroller was scrolling we unschedule the lerp. 
            //Blocking the scroll until the user release. 
            _lerp = false;

            if (_startDrag) {
                // The first OnDrag after each release calls OnBeginDrag again, retaking the start
                // position and page from this frame.
                OnBeginDrag(eventData);

                _startDrag = false;
            }
        }
    }
}
