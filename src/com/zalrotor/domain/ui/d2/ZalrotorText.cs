/*
 * Wraps a UI Text, creating one if missing, with word wrap, truncation and best-fit sizing on by
 * default, and exposes setters for its common properties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.zalrotor.domain.ui.d2
{
    public class ZalrotorText : ZalrotorComponent
    {
		public Text currentText;

        protected virtual void Awake()
        {
            configureText();
        }

        void configureText() 
	    {
			currentText = gameObject.GetComponent<Text>();
			if (currentText == null) currentText = gameObject.AddComponent<Text> ();
            currentText.lineSpacing = 1;
            currentText.horizontalOverflow = HorizontalWrapMode.Wrap;
            currentText.verticalOverflow = VerticalWrapMode.Truncate;
            currentText.resizeTextForBestFit = true;
	    }

		public float lineSpacing
		{
			set { currentText.lineSpacing = value; }
        }

		public void SetVerticalText(){
			// Only turns off best fit, so the font size then stays fixed.
			currentText.resizeTextForBestFit = false;
		}

		public int fontSize{
			set { 
				currentText.fontSize = value; 
				// Best fit never grows the text past the size set here.
				currentText.resizeTextMaxSize = value; 
			}
		} 

		public string text
		{
			get { return currentText.text; }
			set { 
				// Lets the text be assigned before Awake has configured the component.
				if (null == currentText)
					configureText ();

				if(currentText!=null)
					currentText.text = value; 
			}
		}

		public Color color
		{
			get{ return currentText.color; }
			set { currentText.color = value; }
		}

		public Font font
		{
			get{ return currentText.font; }
			set { currentText.font = value; }
		}

		public void setTextAndColor(string text, Color color)
		{
			this.text = text;
			this.color  = color;
		}

		public void setShadow(Vector2 distance, Color cor)
		{
			// Each call adds another Shadow component, so repeated calls stack shadows.
			Shadow sd = this.transform.gameObject.AddComponent<Shadow>();
			sd.effectDistance = distance;
			sd.effectColor = cor;
		}

		public void SetAlpha (float value){
			Color target = this.color;
			// Only alpha changes; RGB is kept from the current color.
			target.a = value;
			this.color = target;
		}
	}
}
