/*
 * Turns a ScrollRect into an endless, snapping carousel. The ScrollRect still moves its content,
 * which serves only as a dummy. Each Update copies the dummy's movement onto the separate
 * CarouselItemHolder and adds or pools items at either end so the holder keeps covering the
 * viewport. Once speed drops below the holder's threshold after a drag or step, it lerps the
 * holder until the centred item sits in the middle. Clicks and move events step one item by
 * setting a velocity, and SnapInfo flags order drags, steps and snaps. Subclasses supply the
 * axis-specific maths, and Update does nothing until SetModel has given ModelInfo its models.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CalbeVio.UI.Scrolling
{
    public abstract class Carousel : ScrollRect, IPointerClickHandler, IMoveHandler
    {
        private const int SNAP_STEPS_UNTIL_STARTING = 1;
        /// <summary>
        /// Snapping ends once the holder is within this many local units of its target.
        /// </summary>
        private const float SNAP_DISTANCE_FINISHED = 0.05f;
        /// <summary>
        /// Scales the velocity of a step that was queued while a snap was running.
        /// </summary>
        private const float VELOCITY_TO_NEIGHBOR_ADDITIONALMULTIPLIER = 1.3f;
        
        private ScrollPositionInfo ScrollPositionInfo = new ScrollPositionInfo();
        private SnapInfo SnapInfo = new SnapInfo();

        #region ScrollTo Item In Center
        private CarouselItem _ChildInCenter;
        public CarouselItem ChildInCenterLastFrame { get; protected set; }


        #region Events
        /// <summary>
        /// OnChildInCenterChanged is called during Update(), early than late update
        /// This means, the scroll view behaves logically correct, when ChildInCenter is used there
        /// </summary>
        public event Action<CarouselItem> OnChildInCenterChanged;
        #endregion

        private void UpdateChildInCenterLastFrame()
        {
            ChildInCenterLastFrame = ChildInCenter;
        }

        /// <summary>
        /// ChildInCenter is set during the Update() Call
        /// </summary>
        public CarouselItem ChildInCenter
        {
            get
            {
                // Until Update assigns it, the getter asks the holder for the centred child and
                // caches it.
                if (_ChildInCenter == null)
                {
                    _ChildInCenter = CarouselItemHolder.GetChildInCenter(this);
                }
                return _ChildInCenter;
            }
            protected set
            {
                // The event fires only on an actual change, passing the new item.
                if (_ChildInCenter != value)
                {
                    _ChildInCenter = value;
                    if (OnChildInCenterChanged != null)
                    {
                        OnChildInCenterChanged(_ChildInCenter);
                    }
                }
            }
        }

        /// <summary>
        /// Walks forward from the centred model past models flagged as ignored, checking the
        /// centred one and up to ten after it. If all eleven are ignored it returns null.
        /// </summary>
        public CarouselItemModel GetChildModelInCenterNotIgnoredByLogic()
        {
            var childModel = ChildInCenter.Model;
            int limit = 10;
            while (childModel.ShouldBeIgnoredByLogic())
            {
                childModel = ModelInfo.GetNext(childModel);
                if (limit-- == 0)
                {
                    return null;
                }
            }
            return childModel;
        }
        #endregion

        #region MonoBehavior
        #region Recttransform etc. Getters
        private bool _RectTransformInited;
        private RectTransform _RectTransform;
        public RectTransform RectTransform
        {
            get
            {
                // The flag makes the lookup run once, even when it found nothing; the two getters
                // below use the same pattern.
                if (!_RectTransformInited)
                {
                    // Get/Create the rect transform
                    _RectTransform = GetComponent<RectTransform>();
                    _RectTransformInited = true;
                }
                return _RectTransform;
            }
        }

        private bool _CarouselItemHolderInited;
        private CarouselItemHolder _CarouselItemHolder;
        public CarouselItemHolder CarouselItemHolder
        {
            get
            {
                if (!_CarouselItemHolderInited)
                {
                    _CarouselItemHolder = GetComponentInChildren<CarouselItemHolder>();
                    _CarouselItemHolderInited = true;
                }
                return _CarouselItemHolder;
            }
        }
        
        private bool _DummyContentInited;
        private RectTransform _DummyContent;
        protected RectTransform DummyContent
        {
            get
            {
                if (!_DummyContentInited)
                {
                    // This is the ScrollRect's content; the carousel reads only its position, to
                    // measure scrolling.
                    _DummyContent = content.GetComponent<RectTransform>();
                    _DummyContentInited = true;
                }
                return _DummyContent; 
            }
        }

        public float ChildSize { get; protected set; }
        #endregion

        void Awake()
        {
            // Some errors were caused if we call things during the onValidate, because already called during a wrong event
            // This seems to work...
            if (!Application.isPlaying)
            {
                return;
            }
            if (InitOnAwake)
            {
                InitIfRequired(); 
            }
        }

        private bool Inited = false;
        /// <summary>
        /// Runs once: the holder's first active child becomes the template, its size sets
        /// ChildSize, and it is deactivated so it no longer counts as an active child. Clones made
        /// later start inactive and are activated in GetNewItem.
        /// </summary>
        private void InitIfRequired()
        {
            if (Inited)
            {
                return;
            }
            Inited = true;

            // OverflowItems starts at one and is recalculated in every UpdateScrollPosition.
            ScrollPositionInfo.OverflowItems = 1;
            PrefabItem = CarouselItemHolder.GetFirstActiveChild();
            ChildSize = GetItemSize(PrefabItem);
            PrefabItem.gameObject.SetActive(false);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // We get a flood of stuff here
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            // A click that ends a drag is skipped, so the drag alone decides the movement.
            if (eventData.dragging)
            {
                return;
            }

            // Find out if we need to move one up or one down
            Vector2 posInRect;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(RectTransform, eventData.position, eventData.pressEventCamera, out posInRect);
            bool first;

            // With a 400-unit width, a click at x = 250 gives 250 >= 200 and steps Down, while one
            // at x = 150 steps Up. Vertically, y = -100 against -200 also gives Down.
            if (!IsVertical())
            {
                first = GetComponent(posInRect) >= GetSize(RectTransform) / 2f;
            }
            else
            {
                first = GetComponent(posInRect) >= -GetSize(RectTransform) / 2f;
            }

            Direction direction = first ? Direction.Down : Direction.Up; 
            SnapToNeighbor(direction);
        }

        public void OnMove(AxisEventData eventData)
        {
            // Horizontal Left maps to Down and Right to Up; vertical Up and Down keep their names.
            // Any other move leaves direction null and nothing happens.
            Direction? direction = null;
            if (!IsVertical())
            {
                if (eventData.moveDir == MoveDirection.Left)
                {
                    direction = Direction.Down;
                }
                else if (eventData.moveDir == MoveDirection.Right)
                {
                    direction = Direction.Up;
                }
            }
            else if (eventData.moveDir == MoveDirection.Up)
            {
                direction = Direction.Up;
            }
            else if (eventData.moveDir == MoveDirection.Down)
            {
                direction = Direction.Down;
            }

            if (direction.HasValue)
            {
                SnapToNeighbor(direction.Value);
            }
        }

        /// <summary>
        /// There are three cases. While a snap is armed, the request is stored and SnapIfNeeded
        /// replays it after the snap, with the last request winning. When a drag began during an
        /// armed snap, this one request is dropped. Otherwise a velocity toward the neighbour is
        /// set and snapping is armed, so the ScrollRect coasts until UpdateScrollPosition sees the
        /// speed fall below the threshold.
        /// </summary>
        private void SnapToNeighbor(Direction direction, bool additionalVelocity = false)
        {
            if (SnapInfo.DoSnappingPotentially)
            {
                SnapInfo.ManualMovePending = direction;
            }
            else if (SnapInfo.IgnoreNextManualMove)
            {
                SnapInfo.IgnoreNextManualMove = false;
                return;
            }
            else
            {
                SnapInfo.InManualMove = true;

                SnapInfo.DoSnappingPotentially = true;
                /* Prevent any kind of velocity interruption.
                 * By setting this value, the scrollrect will move towards a snapping-goal. 
                 */
                velocity = MakeVector2((additionalVelocity ? VELOCITY_TO_NEIGHBOR_ADDITIONALMULTIPLIER : 1) * (direction.GetMultiplier() * CarouselItemHolder.VelocityToSnapToNeighbor));
            }
        }

        /// <summary>
        /// Each call moves the holder part of the way toward the position that centres the target,
        /// which defaults to ChildInCenter. It zeroes the ScrollRect velocity so inertia does not
        /// fight the lerp.
        /// </summary>
        private void Snap(bool forceNow = false, CarouselItem snapTo = null)
        {
            // Stop any kind of scrolling to avoid unwated velocity
            velocity = Vector2.zero;
            SnapInfo.SnapTo = snapTo ?? ChildInCenter;
            // Calculate the position to be snapped to
            Vector3 snapToPosition;
            float posItem = GetPos(SnapInfo.SnapTo.RectTransform);
            float size = GetSize(RectTransform);
            // Example: an item at 300 in a 400-unit view with multiplier 1 gives -300 + 200 = -100
            // for the holder's axis value.
            float offset = -posItem + GetMultiplier() * size / 2f; // Make sure SnapTo is in center
            // SnapTimeMultiplier × deltaTime is the share of the remaining distance covered per
            // frame, e.g. 10 × 0.016 = 0.16. Lerp clamps it at 1, and forceNow jumps at once.
            snapToPosition = ReplaceInVector3(CarouselItemHolder.RectTransform.localPosition, offset);

            // Set position
            CarouselItemHolder.RectTransform.localPosition = Vector3.Lerp(CarouselItemHolder.RectTransform.localPosition, snapToPosition, forceNow ? 1f : CarouselItemHolder.SnapTimeMultiplier * Time.deltaTime);

            // If close enought, set it directly to the final position. Set the flag SnapDone
            if (Vector3.Distance(CarouselItemHolder.RectTransform.localPosition, snapToPosition) < SNAP_DISTANCE_FINISHED)
            {
                // Near enough, SnapInfo is cleared, which ends snapping.
                SnapInfo.Reset();
                velocity = Vector2.zero; // Just to be sure no new velocity is stacked up
            }
        }

        /// <summary>
        /// Runs last in Update. It sets ChildInCenter every frame, raising OnChildInCenterChanged
        /// there, advances an active snap, then replays a queued step.
        /// </summary>
        private void SnapIfNeeded()
        {
            if (SnapInfo.DoSnapping)
            {
                // While snapping, the direction of travel before the snap is handed to the
                // holder's centre lookup.
                ChildInCenter = CarouselItemHolder.GetChildInCenter(this, SnapInfo.DirectionBeforeSnapping);
                Snap(false, ChildInCenter);
            }
            else
            {
                ChildInCenter = CarouselItemHolder.GetChildInCenter(this);
            }

            if (SnapInfo.ManualMovePending != null)
            {
                var direction = SnapInfo.ManualMovePending.Value;
                // SnapInfo is cleared first, then the step is issued again with the extra
                // multiplier.
                SnapInfo.Reset();
                SnapToNeighbor(direction, true);
            }
        }

        /// <summary>
        /// Drags cannot start during a snap or a step. If snapping is only armed, the drag starts
        /// and the next step request is dropped.
        /// </summary>
        public override void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (!SnapInfo.DoSnapping && !SnapInfo.InManualMove)
            {
                if (SnapInfo.DoSnappingPotentially)
                {
                    SnapInfo.IgnoreNextManualMove = true;
                }
                base.OnInitializePotentialDrag(eventData);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            // Arms snapping; inertia keeps scrolling until speed falls below the holder's
            // threshold.
            SnapInfo.DoSnappingPotentially = true;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // StopMovement cancels inertia and Reset drops any snap, so a new drag starts from
            // rest.
            StopMovement();
            base.OnBeginDrag(eventData);
            SnapInfo.Reset();
        }

        private void UpdateScrollPosition()
        {
            float posOffset = 0;
            float posDummy = GetPos(DummyContent);

            if (ScrollPositionInfo.PositionInited)
            {
                // Get Offset
                posOffset += ScrollPositionInfo.LastPosition - posDummy;
            }
            else
            {
                ScrollPositionInfo.PositionInited = true;
            }

            // Make sure all elements follow each other
            ScrollPositionInfo.LastPosition = posDummy;
            // Example: a dummy at 100 last frame and at 130 now gives posOffset = -30, so the
            // holder also moves by +30. The first frame uses 0.
            SetPos(CarouselItemHolder, GetPos(CarouselItemHolder) - posOffset);

            // Guess how much items you need to be saved at the end
            int overflowNeeded = (int) Mathf.Ceil(2 * Mathf.Max(1, 1 + Mathf.Abs(posOffset) / ChildSize));
            // With ChildSize 100, an offset of 250 gives ceil(2 × 3.5) = 7, and no movement gives
            // 2. Only a positive jump of more than one ChildSize keeps a larger earlier value;
            // otherwise the count follows this frame.
            if (posOffset > ChildSize)
            {
                // Only increase, if there was a sudden jump. So this will need more time to vanish completely but add not that much weight to the overall process
                ScrollPositionInfo.OverflowItems = Mathf.Max(overflowNeeded, ScrollPositionInfo.OverflowItems);
            }
            else
            {
                ScrollPositionInfo.OverflowItems = overflowNeeded;
            }

            // Check if we need to SNAP
            Vector2 velocityData = velocity;
            // Snapping turns on once speed is below the holder's threshold and snapping was armed.
            // The sign of the axis velocity is recorded; at zero speed the previous direction
            // stays.
            if (velocityData.magnitude < CarouselItemHolder.SnapIfVelocityLessThan && SnapInfo.DoSnappingPotentially)
            {
                SnapInfo.DoSnapping = true;
                if (velocity.magnitude != 0)
                {
                    SnapInfo.DirectionBeforeSnapping = GetComponent(velocity) > 0 ? Direction.Up : Direction.Down;
                }
            }
            else
            {
                SnapInfo.DoSnapping = false;
            }
        }

        /// <summary>
        /// This runs after Update, so during the next frame's Update, before SnapIfNeeded,
        /// ChildInCenterLastFrame still holds this frame's centre.
        /// </summary>
        protected override void LateUpdate()
        {
            base.LateUpdate();

            UpdateChildInCenterLastFrame();
        }
        #endregion

        #region ModelInfo
        ModelInfo ModelInfo = new ModelInfo();

        /// <summary>
        /// SetModel replaces the model list, while ResetInitialModelAndSnapToIt keeps it and
        /// changes only the start. Both rebuild the items.
        /// </summary>
        public void SetModel(List<CarouselItemModel> models, CarouselItemModel initialModel)
        {
            ModelInfo.Init(models, initialModel);
            InitModels();
        }

        public void ResetInitialModelAndSnapToIt(CarouselItemModel initialModel)
        {
            ModelInfo.ReInit(initialModel);
            InitModels();
        }

        /// <summary>
        /// Pools all items, then adds one item at the end and one at the start per 2 × ChildSize of
        /// view. A 500-unit view with 100-unit items loops at 0, 200 and 400, giving six. The first
        /// end item is kept as the start target, and UpdateRuns = 0 replays the two-frame start in
        /// Update.
        /// </summary>
        private void InitModels()
        {
            InitIfRequired();
            ClearAllItems();
            for (float pos = 0; pos < GetSize(RectTransform); pos += 2 * ChildSize)
            {
                var newItem = AddNewItemAtEnd();
                if (ModelInfo.TemporaryInitalItem == null)
                {
                    ModelInfo.TemporaryInitalItem = newItem;
                }
                AddNewItemAtStart();
            }
            UpdateRuns = 0;
        }

        private int UpdateRuns = 0;
        #endregion

        void Update()
        {
            // Some errors were caused if we call things during the onValidate, because already called during a wrong event
            // This seems to work...
            if (!Application.isPlaying)
            {
                return;
            }

            // Show error without spamming console
            if (!ModelInfo.IsInited())
            {
                return;
            }

            // Init on App start
            InitIfRequired();

            // After a rebuild, the first Update returns at once and the second jumps the holder to
            // the initial item; later frames skip this.
            if (UpdateRuns < 2)
            {
                switch (UpdateRuns++)
                {
                    case 0:
                        return;
                    case 1:
                        Snap(true, ModelInfo.TemporaryInitalItem);
                        break;
                }
            }

            // Move the dummy as far as the user moves the scroll rect and save the difference
            UpdateScrollPosition();

            AddNewChildren();
            RemoveUnusedChildren();

            // Update effect
            CarouselItemHolder.UpdatePositionEffect(this);

            // Check if we want to refresh
            SnapIfNeeded();
        }

        #region Item List View 

        #region Abstract Methods
        /// <summary>
        /// Subclasses return the scrolling-axis value of a vector; it is read from local points and
        /// from velocity.
        /// </summary>
        public abstract float GetComponent(Vector2 vector);
        public abstract bool IsVertical();
        public abstract float GetSize(RectTransform rectTransform); // GetSize
        public abstract float GetPos(RectTransform rectTransform, RectTransform parent = null); // Get position relative to parent
        public abstract int GetMultiplier(); // Getting to index 0 --> -1; getting to index n --> 1;
        protected abstract Vector3 ReplaceInVector3(Vector3 source, float valToReplace);
        protected abstract Vector2 MakeVector2(float val);
        protected abstract float GetItemSize(CarouselItem item);
        protected abstract void SetPos(RectTransform rectTransform, float value);
        #endregion

        #region Helper method
        protected float GetSize(CarouselItemHolder itemHolder)
        {
            return GetSize(itemHolder.RectTransform);
        }

        protected float GetPos(CarouselItemHolder itemHolder)
        {
            return GetPos(itemHolder.RectTransform, null);
        }

        protected float GetPos(CarouselItem item, CarouselItemHolder itemHolder)
        {
            return GetPos(item.RectTransform, itemHolder.RectTransform);
        }

        protected void SetPos(CarouselItemHolder itemHolder, float value)
        {
            SetPos(itemHolder.RectTransform, value);
        }
        #endregion

        /// <summary>
        /// Whether to init on Awake()
        /// </summary>
        private bool InitOnAwake = true;

        /// <summary>
        /// Holds deactivated items for reuse, up to CarouselItemHolder.PoolSize; items beyond that
        /// are destroyed.
        /// </summary>
        private Stack<CarouselItem> PooledItems = new Stack<CarouselItem>();
        private CarouselItem PrefabItem;

        #region OnScreen
        #region ChildInCenter Calculation
        

        #region Item Adding Removing
        /// <summary>
        /// Pushing deactivates the child, so GetFirstActiveChild moves on, and the loop ends once
        /// no child is active.
        /// </summary>
        public void ClearAllItems()
        {
            CarouselItem child = CarouselItemHolder.GetFirstActiveChild();
            while (child != null)
            {
                PushItemOntoPool(child);
                child = CarouselItemHolder.GetFirstActiveChild();
            }
        }

        /// <summary>
        /// SetParent with false keeps the template's local layout values. A new item is already the
        /// last sibling, so only Start needs moving.
        /// </summary>
        CarouselItem GetNewItem(Position position)
        {
            var newItem = Instantiate(PrefabItem);
            newItem.transform.SetParent(CarouselItemHolder.RectTransform, false);
            newItem.gameObject.SetActive(true); // Prefab gets deactivated in Init()
            if (position == Position.Start)
            {
                newItem.RectTransform.SetAsFirstSibling();
            }

            return newItem;
        }

        /// <summary>
        /// Pools at most one item from each end per frame, when it lies more than OverflowItems + 2
        /// item sizes outside the view. With OverflowItems 2 and ChildSize 100, a horizontal first
        /// item goes once below -400, and a last one once beyond size + 400.
        /// </summary>
        private void RemoveUnusedChildren()
        {
            var childSize = ChildSize;
            float size = GetSize(RectTransform);
            // Remove those at the start of the holder
            var child = CarouselItemHolder.GetFirstActiveChild();
            if (child != null)
            {
                // Try to remove child at start
                var posChildInHolder = GetPos(child, CarouselItemHolder);
                if (IsVertical() && posChildInHolder > (ScrollPositionInfo.OverflowItems + 2) * childSize || !IsVertical() && posChildInHolder < -(ScrollPositionInfo.OverflowItems + 2) * childSize)
                {
                    PushItemOntoPool(child);
                    // Removing the first item shifts the holder by one item size, mirroring the
                    // shift in AddNewItemAtStart.
                    SetPos(CarouselItemHolder, GetPos(CarouselItemHolder) + GetMultiplier() * childSize);
                }
            }

            // Remove those at the end of the holder
            child = CarouselItemHolder.GetLastActiveChild();
            if (child != null)
            {
                // Try to remove child at end
                var posChildInHolder = GetPos(child, CarouselItemHolder);
                if ((IsVertical() && posChildInHolder < -size - (ScrollPositionInfo.OverflowItems + 2) * childSize) || (!IsVertical() && posChildInHolder > size + (ScrollPositionInfo.OverflowItems + 2) * childSize))
                {
                    PushItemOntoPool(child);
                }
            }
        }

        private void AddNewChildren()
        {
            var rectTransform = RectTransform;

            float size = GetSize(rectTransform);
            float holderSize = GetSize(CarouselItemHolder);
            // End check example: a holder 1000 long, multiplier × position -300, OverflowItems 2
            // and ChildSize 100 give 1000 - 300 - 200 = 500. That is below a 600-unit view, so one
            // item is added.
            float holderPos = GetPos(CarouselItemHolder);

            // Fill at end, if needed. Hereby we use an overflow to not screw up the decision-making...
            if (holderSize + GetMultiplier() * holderPos - ScrollPositionInfo.OverflowItems * ChildSize < size)
            {
                AddNewItemAtEnd();
            }

            // Fill at start, if needed. Hereby we use an overflow to not screw up the decision-making...
            if ((IsVertical() && holderPos < ScrollPositionInfo.OverflowItems * ChildSize) || (!IsVertical() && holderPos > -ScrollPositionInfo.OverflowItems * ChildSize))
            {
                AddNewItemAtStart();
            }
        }

        /// <summary>
        /// Clearing Model calls RemoveFromUIItem on the old model. When the pool is full, the item
        /// is removed from the holder and destroyed.
        /// </summary>
        private void PushItemOntoPool(CarouselItem item)
        {
            item.gameObject.SetActive(false);
            item.Model = null; // Remove Model

            if (PooledItems.Count < CarouselItemHolder.PoolSize)
            {
                PooledItems.Push(item);
            }
            else
            {
                CarouselItemHolder.RemoveItem(item);
                Destroy(item.gameObject);
            }
        }

        /// <summary>
        /// Returns null on an empty pool; otherwise it moves the item to the requested end and
        /// activates it.
        /// </summary>
        private CarouselItem GetNewItemFromPool(bool first)
        {
            CarouselItem newItem = null;
            if (PooledItems.Count > 0)
            {
                newItem = PooledItems.Pop();
                if (first)
                {
                    newItem.RectTransform.SetAsFirstSibling();
                }
                else
                {
                    newItem.RectTransform.SetAsLastSibling();
                }

                newItem.gameObject.SetActive(true);
            }

            return newItem;
        }

        private CarouselItem AddNewItemAtStart()
        {
            var child = CarouselItemHolder.GetFirstActiveChild();
            var newItem = GetNewItemFromPool(true);
            if (newItem == null)
            {
                newItem = GetNewItem(Position.Start);
            }

            // The holder moves back by one item size for the item inserted before the others.
            SetPos(CarouselItemHolder, GetPos(CarouselItemHolder) - GetMultiplier() * ChildSize);

            // An empty holder or a first item without a model starts from the initial model;
            // otherwise the new item takes the model before it.
            if (child == null || child.Model == null)
            {
                newItem.Model = ModelInfo.InitialModel;
            }
            else
            {
                newItem.Model = ModelInfo.GetPrev(child.Model);
            }

            return newItem;
        }

        private CarouselItem AddNewItemAtEnd()
        {
            var child = CarouselItemHolder.GetLastActiveChild();
            var newItem = GetNewItemFromPool(false);
            if (newItem == null)
            {
                newItem = GetNewItem(Position.End);
            }

            // The same rule applies at the end, with the next model and no holder shift.
            if (child == null || child.Model == null)
            {
                newItem.Model = ModelInfo.InitialModel;
            }
            else
            {
                newItem.Model = ModelInfo.GetNext(child.Model);
            }

            return newItem;
        }

        #endregion
        #endregion
        #endregion
        #endregion
    }
}
