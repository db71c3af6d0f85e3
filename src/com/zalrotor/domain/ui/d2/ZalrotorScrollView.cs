/*
 * Builds a scroll view from the "ScrollView" asset and fills its grid content with items made
 * clickable or selectable. Initiate must run first: it picks the scroll axes, finds the Content
 * rect under Viewport with its GridLayoutGroup, and optionally applies GridSettings. AddItems then
 * gives each item a Toggle or a ZalrotorButton according to ItemType, parents it into Content, and
 * relays clicks or toggle changes to the stored callback.
 */
using System.Collections.Generic;
using System.Linq;
using com.zalrotor.airong.utils.view;
using com.zalrotor.domain.asset;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace com.zalrotor.domain.ui.d2
{
	public class ZalrotorScrollView : ZalrotorComponent
	{
        public enum ScrollType { VERTICAL, HORIZONTAL, BOTH }
        public enum ItemType { SELECTABLE, BUTTON, IMAGE }

        readonly List<GameObject> itemList = new List<GameObject>();

        ItemType itemType;
        ScrollRect scrollRect;
        RectTransform contentContainer;
        GridLayoutGroup glg;

        UnityAction<GameObject> notifyClick;
        UnityAction<GameObject, List<GameObject>> notifyToggle;
		
        public static ZalrotorScrollView CreateScrollView(Transform parent, AssetController ac)
        {
            // The prefab is instantiated under parent and the component is added at runtime, so
            // Initiate supplies all the setup.
            return GameObject.Instantiate(ac.GetAsset<GameObject>("ScrollView"), parent).AddComponent<ZalrotorScrollView>();
        }

		void Awake ()
        {
		
		}

        public void Initiate(ItemType iType, ScrollType sType, GridSettings gSettings = null)
        {
            itemType = iType;
            scrollRect = GetComponent<ScrollRect>();
            switch(sType)
            {
                case ScrollType.VERTICAL:
                    scrollRect.horizontal = false;
                    scrollRect.vertical = true;
                    break;
                case ScrollType.HORIZONTAL:
                    scrollRect.horizontal = true;
                    scrollRect.vertical = false;
                    break;
                case ScrollType.BOTH:
                    scrollRect.horizontal = true;
                    scrollRect.vertical = true;
                    break;
            }
            contentContainer = this.TransformChildGetComponent<RectTransform>(transform.Find("Viewport"),"Content");
            glg = contentContainer.GetComponent<GridLayoutGroup>();
            if (gSettings != null)
                SetGrid(gSettings);
        }

        void SetGrid(GridSettings settings)
        {
            // Padding, cell size and spacing keep the prefab's values when left at null or zero;
            // corner, axis, alignment and constraint are always overwritten.
            if (settings.padding != null)
                glg.padding = settings.padding;
            if (settings.cellSize.magnitude > .01f)
                glg.cellSize = settings.cellSize;
            if (settings.spacing.magnitude > .01f)
                glg.spacing = settings.spacing;
            glg.startCorner = settings.corner;
            glg.startAxis = settings.axis;
            glg.childAlignment = settings.childAlignment;
            glg.constraint = settings.constraint;
            // Under Flexible the layout ignores the count, so it is copied only for a fixed row or
            // column count.
            if(settings.constraint != GridLayoutGroup.Constraint.Flexible)
                glg.constraintCount = settings.constraintCount;
        }

        void AddItem(GameObject item)
        {
            // IMAGE items get no component and raise no callback.
            switch(itemType)
            {
                case ItemType.SELECTABLE:
                    Toggle t = item.AddComponent<Toggle>();
                    // The callbacks read notifyToggle and notifyClick at the moment they fire, so
                    // the action from the latest AddItems call serves every item, including
                    // earlier ones.
                    t.onValueChanged.AddListener((status) =>
                    {
                        if (notifyToggle != null)
                            notifyToggle(item, getSelectedList);
                    });
                    break;
                case ItemType.BUTTON:
                    ZalrotorButton zalrotorBtn = item.AddComponent<ZalrotorButton>();
                    zalrotorBtn.AddClickEvent(()=> {
                        if(notifyClick!=null)
                            notifyClick(item);
                    }, ZalrotorButton.FeedbackEventTypes.NONE, 0f, 0f);
                    zalrotorBtn.Enable(true, .8f);
                    break;
            }
            item.transform.SetParent(contentContainer);
            itemList.Add(item);
        }

        public void AddItems(List<GameObject> items, UnityAction<GameObject> action = null)
        {
            // Replaces any earlier click callback; a null action silences clicks for all items.
            notifyClick = action;
            foreach (var item in items)
                AddItem(item);
        }

        public void AddItems(List<GameObject> items, UnityAction<GameObject, List<GameObject>> action)
        {
            notifyToggle = action;
            foreach (var item in items)
                AddItem(item);
        }

        List<GameObject> getSelectedList
        {
            get
            {
                // Built fresh on each call, in insertion order; every item needs a Toggle, which
                // only SELECTABLE items receive.
                return itemList.Where((item) => item.GetComponent<Toggle>().isOn).ToList();
            }
        }
	}
}
