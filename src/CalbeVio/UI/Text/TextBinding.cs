/*
 * Drives a Unity UI Text component from either a localisation key or a String.Format pattern, with
 * up to three parameters. Each parameter is either passed through as is or looked up by key in
 * DataBindingManager. Data-bound parameters register UpdateText as a change listener, so the text
 * is rebuilt when the bound value changes. Parameters come from two sources: serialized string
 * parameters in the inspector block, and runtime objects set through UpdateBinding; an inspector
 * parameter wins when its slot is non-null. Awake must cache the Text component before Start or
 * UpdateBinding renders anything.
 */
using System;
using System.Text;
using CalbeVio.UI.DataBinding;
using CalbeVio.Singleton;
using UnityEngine.UI;
using UnityEngine;

namespace CalbeVio.UI.Text
{
	public enum TextBindingTypes
	{
		Localisation,
		Format,
	}

	public enum TextBindingParameterTypes
	{
		Normal,
		DataBinding,
	}

	[Serializable]
	public class TextBindingSpecification
	{
		public TextBindingTypes Type;
		public string Value;

		/// <summary>
		/// True when no key or pattern is set; a null Value and an empty Value count alike.
		/// </summary>
		public Boolean IsUnused
		{
			get
			{
				return String.IsNullOrEmpty(Value);
			}
		}
	}

	public abstract class TextBindingParameterBase
	{
		public TextBindingParameterTypes Type;

		public abstract object GetResolvedParameter();

		public abstract object GetRawParameter();

		protected TextBindingParameterBase()
		{
		}

		/// <summary>
		/// Both parameter kinds resolve here. Normal returns the value untouched; any other type
		/// uses the value's ToString() as a data key and returns what DataBindingManager currently
		/// holds for it.
		/// </summary>
		public object GetResolvedParameter(object parameter)
		{
			switch (Type)
			{
				case TextBindingParameterTypes.Normal:
					return parameter;
				default:
					return DataBindingManager.Instance.GetDataValue(parameter.ToString());
			}
		}
	}

	[Serializable]
	public class TextBindingStringParameter : TextBindingParameterBase
	{
		public string Parameter;

		public TextBindingStringParameter()
		{
		}

		public override object GetRawParameter()
		{
			return Parameter;
		}

		public override object GetResolvedParameter()
		{
			return GetResolvedParameter(Parameter);
		}
	}

	/// <summary>
	/// Runtime counterpart of the string parameter that can hold any object; UpdateBinding copies
	/// string parameters into this type before storing them.
	/// </summary>
	public class TextBindingParameter : TextBindingParameterBase
	{
		public object Parameter;

		public TextBindingParameter()
		{
		}

		public override object GetRawParameter()
		{
			return Parameter;
		}

		public override object GetResolvedParameter()
		{
			return GetResolvedParameter(Parameter);
		}
	}

	[Serializable]
	public class TextBindingInspector
	{
		public TextBindingSpecification BindingSpecification;
		public TextBindingStringParameter Parameter1;
		public TextBindingStringParameter Parameter2;
		public TextBindingStringParameter Parameter3;

		public Boolean IsUnused
		{
			get
			{
				return BindingSpecification.IsUnused;
			}
		}
	}

	public class TextBinding : MonoBehaviour
	{
		public TextBindingInspector Binding;

		protected UnityEngine.UI.Text Text;

		[SerializeField]
		protected TextBindingParameter Parameter1Object;

		[SerializeField]
		protected TextBindingParameter Parameter2Object;

		[SerializeField]
		protected TextBindingParameter Parameter3Object;

		[SerializeField]
		protected Boolean ConsiderLinebreak = true;

		protected TextBindingSpecification BindingSpecification
		{
			get { return Binding.BindingSpecification; }
			set { Binding.BindingSpecification = value; }
		}

		/// <summary>
		/// The inspector parameter takes precedence; the runtime object is used only when the
		/// inspector slot is null, which UpdateBinding arranges by clearing those slots.
		/// </summary>
		private TextBindingParameterBase GetParameter1()
		{
			return Parameter1 == null ? Parameter1Object : (TextBindingParameterBase) Parameter1;
		}

		private TextBindingParameterBase GetParameter2()
		{
			return Parameter2 == null ? Parameter2Object : (TextBindingParameterBase) Parameter2;
		}

		private TextBindingParameterBase GetParameter3()
		{
			return Parameter3 == null ? Parameter3Object : (TextBindingParameterBase) Parameter3;
		}

		protected TextBindingStringParameter Parameter1
		{
			get { return Binding.Parameter1; }
			set { Binding.Parameter1 = value; }
		}

		protected TextBindingStringParameter Parameter2
		{
			get { return Binding.Parameter2; }
			set { Binding.Parameter2 = value; }
		}

		protected TextBindingStringParameter Parameter3
		{
			get { return Binding.Parameter3; }
			set { Binding.Parameter3 = value; }
		}

		/// <summary>
		/// Copies each non-null string parameter's value and type into a new TextBindingParameter,
		/// then forwards to the object overload; null arguments stay null, so fewer parameters are
		/// used.
		/// </summary>
		public void UpdateBinding(TextBindingSpecification newBindingSpecification, TextBindingStringParameter parameter1 = null, TextBindingStringParameter parameter2 = null,
			TextBindingStringParameter parameter3 = null)
		{
			TextBindingParameter parameter11 = parameter1 == null
				? null
				: new TextBindingParameter
				{
					Parameter = parameter1.Parameter,
					Type = parameter1.Type,
				};
			TextBindingParameter parameter21 = parameter2 == null
				? null
				: new TextBindingParameter
				{
					Parameter = parameter2.Parameter,
					Type = parameter2.Type,
				};
			TextBindingParameter parameter31 = parameter3 == null
				? null
				: new TextBindingParameter
				{
					Parameter = parameter3.Parameter,
					Type = parameter3.Type,
				};
			UpdateBinding(newBindingSpecification, parameter11, parameter21, parameter31);
		}

		public void UpdateBinding(TextBindingSpecification newBindingSpecification, TextBindingParameter parameter1 = null, TextBindingParameter parameter2 = null,
			TextBindingParameter parameter3 = null)
		{
			// Listeners are removed for both old parameter sources before anything is replaced,
			// because the keys they were registered under are read from these parameters and would
			// be lost once the fields are overwritten.
			DisconnectChangeListener(Parameter1);
			DisconnectChangeListener(Parameter2);
			DisconnectChangeListener(Parameter3);
			DisconnectChangeListener(Parameter1Object);
			DisconnectChangeListener(Parameter2Object);
			DisconnectChangeListener(Parameter3Object);

			// New listeners are keyed on the incoming parameters; ConnectChangeListener skips null
			// and Normal ones.
			ConnectChangeListener(parameter1);
			ConnectChangeListener(parameter2);
			ConnectChangeListener(parameter3);

			BindingSpecification = newBindingSpecification;
			Parameter1Object = parameter1;
			Parameter2Object = parameter2;
			Parameter3Object = parameter3;

			// Clears all three inspector parameters.
			Parameter3 = null;
			Parameter2 = null;
			Parameter1 = null;

			// Renders at once with the new specification; Text must already have been cached by
			// Awake.
			UpdateText();
		}

		private void SetText(String text)
		{
			// Turns the two-character sequence backslash-n into a real line break, so a value
			// typed as Line1\nLine2 shows on two lines; a null text ends up as an empty string.
			if (ConsiderLinebreak && !String.IsNullOrEmpty(text))
			{
				text = text.Replace("\\n", "\n");
			}

			Text.text = text ?? String.Empty;
		}

		private void UpdateTextLocalisation()
		{
			var uiManager = UIManager.Instance;
			// Without a UIManager or a key, the text is cleared rather than left showing the old
			// value.
			if (uiManager == null || String.IsNullOrEmpty(BindingSpecification.Value))
			{
				SetText(null);
			}
			else
			{
				var parameter1 = GetParameter1();
				var parameter2 = GetParameter2();
				var parameter3 = GetParameter3();
				string result = null;
				// The GetString overload is chosen by the highest filled slot: with slot 3 set,
				// three values are passed; with slot 2 as the highest, two; and so on. Parameters
				// are resolved again on every update, so data-bound ones supply their current
				// value.
				if (parameter3 == null)
				{
					if (parameter2 == null)
					{
						if (parameter1 == null)
						{
							result = uiManager.LocalisationSettings.GetLocalisation().GetString(BindingSpecification.Value);
						}
						else
						{
							result = uiManager.LocalisationSettings.GetLocalisation().GetString(BindingSpecification.Value, parameter1.GetResolvedParameter());
						}
					}
					else
					{
						result = uiManager.LocalisationSettings.GetLocalisation().GetString(BindingSpecification.Value, parameter1.GetResolvedParameter(), parameter2.GetResolvedParameter());
					}
				}
				else
				{
					result = uiManager.LocalisationSettings.GetLocalisation().GetString(BindingSpecification.Value, parameter1.GetResolvedParameter(), parameter2.GetResolvedParameter(), parameter3.GetResolvedParameter());
				}

				SetText(result);
			}
		}

		private void UpdateTextFormat()
		{
			if (String.IsNullOrEmpty(BindingSpecification.Value))
			{
				SetText(null);
			}
			else
			{
				var parameter1 = GetParameter1();
				var parameter2 = GetParameter2();
				var parameter3 = GetParameter3();
				string result = null;
				// A pattern that refers to more arguments than are supplied, such as {0} of {1}
				// with only parameter 1 set, throws FormatException; it is caught, result stays
				// null and SetText clears the text.
				try
				{
					if (parameter3 == null)
					{
						if (parameter2 == null)
						{
							if (parameter1 == null)
							{
								// With no parameters, the pattern is shown verbatim, braces
								// included, because String.Format is not called.
								result = BindingSpecification.Value;
							}
							else
							{
								result = String.Format(BindingSpecification.Value, parameter1.GetResolvedParameter());
							}
						}
						else
						{
							result = String.Format(BindingSpecification.Value, parameter1.GetResolvedParameter(), parameter2.GetResolvedParameter());
						}
					}
					else
					{
						result = String.Format(BindingSpecification.Value, parameter1.GetResolvedParameter(), parameter2.GetResolvedParameter(), parameter3.GetResolvedParameter());
					}
				}
				catch (FormatException)
				{
				}

				SetText(result);
			}
		}

		private void UpdateText()
		{
			// Any other Type value leaves the text unchanged.
			switch (BindingSpecification.Type)
			{
				case TextBindingTypes.Localisation:
					UpdateTextLocalisation();
					break;
				case TextBindingTypes.Format:
					UpdateTextFormat();
					break;
			}
		}

		virtual protected void Awake()
		{
			// Cached once; every SetText call writes through this reference.
			Text = GetComponent<UnityEngine.UI.Text>();
		}

		virtual protected void Start()
		{
			// Only the inspector parameters are wired here; runtime objects get their listeners in
			// UpdateBinding.
			ConnectChangeListener(Parameter1);
			ConnectChangeListener(Parameter2);
			ConnectChangeListener(Parameter3);

			UpdateText();
		}

		/// <summary>
		/// Unhooks every data-bound parameter from both sources; OnDestroy calls it so that no
		/// registered listener keeps calling UpdateText on this component.
		/// </summary>
		private void Destroy()
		{
			DisconnectChangeListener(Parameter1);
			DisconnectChangeListener(Parameter2);
			DisconnectChangeListener(Parameter3);
			DisconnectChangeListener(Parameter1Object);
			DisconnectChangeListener(Parameter2Object);
			DisconnectChangeListener(Parameter3Object);
		}

		private void OnDestroy()
		{
			Destroy();
		}

		private void ConnectChangeListener(TextBindingParameterBase parameter)
		{
			if (parameter != null && parameter.Type == TextBindingParameterTypes.DataBinding)
			{
				// The key is the raw parameter's text, the same key GetResolvedParameter looks up,
				// so a change to that entry re-renders the whole text.
				DataBindingManager.Instance.AddOnDataChanged(parameter.GetRawParameter().ToString(), UpdateText);
			}
		}

		private void DisconnectChangeListener(TextBindingParameterBase parameter)
		{
			// Removes the same key and delegate that ConnectChangeListener added; removal is
			// skipped while DataBindingManager.IsQuitting is set.
			if (parameter != null && parameter.Type == TextBindingParameterTypes.DataBinding && !DataBindingManager.IsQuitting)
			{
				DataBindingManager.Instance.RemoveOnDataChanged(parameter.GetRawParameter().ToString(), UpdateText);
			}
		}
	}
}
