/*
 * Renders a localisation key or a String.Format pattern into a Unity UI Text, using up to three
 * parameters. Each parameter is either taken literally or read from DataBindingManagerV2 through a
 * CompoundDataBinding built from the parameter text. All parameters live in one serialized
 * inspector block, with no runtime override. Listeners are wired on start and on re-enable after
 * start, and unwired on disable and destroy. Every data change re-runs ApplyBoundValues, which
 * rebuilds the whole text.
 */
using System;
using System.Text;
using CalbeVio.UI.DataBindingV2;
using CalbeVio.Singleton;
using UnityEngine.UI;
using UnityEngine;
using CalbeVio.UI.GeneralV2;

namespace CalbeVio.UI.TextV2
{
	[Serializable]
	public class TextBindingInspectorV2
	{
		public TextBindingSpecificationV2 BindingSpecification;
		[SerializeField]
		public TextBindingStringParameterV2 Parameter1;
		[SerializeField]
		public TextBindingStringParameterV2 Parameter2;
		[SerializeField]
		public TextBindingStringParameterV2 Parameter3;

		public Boolean IsUnused
		{
			get
			{
				return BindingSpecification.IsUnused;
			}
		}
	}

	public enum TextBindingTypesV2
	{
		Localisation,
		Format,
	}

	public enum TextBindingParameterTypesV2
	{
		Unresolved,
		DataBinding,
	}

	public static class TextBindingParameterTypesV2Extensions
	{
		/// <summary>
		/// A DataBinding parameter resolves to the current value of its compound binding; any other
		/// type, Unresolved included, returns the raw text.
		/// </summary>
		public static object GetResolvedParameter(this TextBindingParameterTypesV2 type, TextBindingStringParameterV2 parameter)
		{
			switch (type)
			{
				case TextBindingParameterTypesV2.DataBinding:
					return DataBindingManagerV2.Instance.GetValue(parameter.CompoundDataBinding).Value;
				default:
					return parameter.Parameter;
			}
		}

		/// <summary>
		/// Gives the listener key: the compound binding's Key for data-bound parameters, the raw
		/// text otherwise.
		/// </summary>
		public static String GetPartiallyResolvedParameter(this TextBindingParameterTypesV2 type, TextBindingStringParameterV2 parameter)
		{
			switch (type)
			{
				case TextBindingParameterTypesV2.DataBinding:
					return parameter.CompoundDataBinding.Key;
				default:
					return parameter.Parameter;
			}
		}

		/// <summary>
		/// Returns the raw text whatever the type.
		/// </summary>
		public static String GetUnresolvedParameter(this TextBindingParameterTypesV2 type, TextBindingStringParameterV2 parameter)
		{
			return parameter.Parameter;
		}
	}

	[Serializable]
	public class TextBindingSpecificationV2
	{
		[SerializeField]
		public TextBindingTypesV2 Type;
		[SerializeField]
		public String Value;

		public Boolean IsUnused
		{
			get
			{
				return String.IsNullOrEmpty(Value);
			}
		}
	}

	[Serializable]
	public class TextBindingStringParameterV2
	{
		[SerializeField]
		public TextBindingParameterTypesV2 Type;
		[SerializeField]
		public String Parameter;

		/// <summary>
		/// Built from Parameter on first access and then cached, so later changes to Parameter
		/// alter neither the binding nor its key.
		/// </summary>
		private CompoundDataBinding _CompoundDataBinding = null;
		public CompoundDataBinding CompoundDataBinding
		{
			get
			{
				if (_CompoundDataBinding == null)
				{
					_CompoundDataBinding = new CompoundDataBinding(Parameter);
				}
				return _CompoundDataBinding;
			}
		}

		public String GetPartiallyResolvedParameter()
		{
			return Type.GetPartiallyResolvedParameter(this);
		}

		public String GetUnresolvedParameter()
		{
			return Type.GetUnresolvedParameter(this);
		}

		public object GetResolvedParameter()
		{
			return Type.GetResolvedParameter(this);
		}
	}

	public class TextBindingV2 : BindingBaseV2
	{
		[SerializeField]
		public TextBindingInspectorV2 Binding;

		[SerializeField]
		protected Boolean ConsiderLinebreak = true;

		private UnityEngine.UI.Text Text { get; set; }

		protected override void AwakeInternal()
		{
			Text = GetComponent<UnityEngine.UI.Text>();
		}

		protected override void StartInternal()
		{
			WireOrUnwireListeners(wire:true);
			ApplyBoundValues();
		}

		/// <summary>
		/// Acts only once Start has run, because StartInternal does the first wiring and render. A
		/// later re-enable rewires the listeners removed in DisableInternal and refreshes values
		/// that may have changed while disabled.
		/// </summary>
		protected override void EnableInternal(bool started)
		{
			if (started)
			{
				WireOrUnwireListeners(wire: true);
				ApplyBoundValues();
			}
		}

		protected override void DisableInternal()
		{
			WireOrUnwireListeners(wire: false);
		}

		protected override void DestroyInternal()
		{
			WireOrUnwireListeners(wire: false);
		}

		/// <summary>
		/// Touches only the three inspector parameters; the connect and disconnect helpers skip
		/// null and non-data-bound ones.
		/// </summary>
		private void WireOrUnwireListeners(Boolean wire)
		{
			if (wire)
			{
				ConnectChangeListener(Binding.Parameter1);
				ConnectChangeListener(Binding.Parameter2);
				ConnectChangeListener(Binding.Parameter3);
			}
			else
			{
				DisconnectChangeListener(Binding.Parameter1);
				DisconnectChangeListener(Binding.Parameter2);
				DisconnectChangeListener(Binding.Parameter3);
			}
		}

		private void SetText(String text)
		{
			// Literal backslash-n becomes a line break; a null text becomes empty.
			if (ConsiderLinebreak && !String.IsNullOrEmpty(text))
			{
				text = text.Replace("\\n", "\n");
			}

			Text.text = text ?? String.Empty;
		}

		private void SetTextLocalisation()
		{
			if (String.IsNullOrEmpty(Binding.BindingSpecification.Value))
			{
				SetText(null);
			}
			else
			{
				var parameter1 = Binding.Parameter1;
				var parameter2 = Binding.Parameter2;
				var parameter3 = Binding.Parameter3;
				var bindingSpecification = Binding.BindingSpecification;
				string result = null;
				// The overload follows the highest filled slot, and each parameter is resolved
				// whenever the text is rebuilt.
				if (parameter3 == null)
				{
					if (parameter2 == null)
					{
						if (parameter1 == null)
						{
							result = UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(bindingSpecification.Value);
						}
						else
						{
							result = UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(bindingSpecification.Value, parameter1.GetResolvedParameter());
						}
					}
					else
					{
						result = UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(bindingSpecification.Value,
							parameter1.GetResolvedParameter(),
							parameter2.GetResolvedParameter());
					}
				}
				else
				{
					result = UIManager.Instance.LocalisationSettings.GetLocalisation().GetString(bindingSpecification.Value,
						parameter1.GetResolvedParameter(),
						parameter2.GetResolvedParameter(),
						parameter3.GetResolvedParameter());
				}

				SetText(result);
			}
		}

		private void SetTextFormatString()
		{
			if (String.IsNullOrEmpty(Binding.BindingSpecification.Value))
			{
				SetText(null);
			}
			else
			{
				var parameter1 = Binding.Parameter1;
				var parameter2 = Binding.Parameter2;
				var parameter3 = Binding.Parameter3;
				var bindingSpecification = Binding.BindingSpecification;
				string result = null;
				// A pattern that refers to more arguments than are supplied throws
				// FormatException; it is caught, result stays null and the text is cleared.
				try
				{
					if (parameter3 == null)
					{
						if (parameter2 == null)
						{
							if (parameter1 == null)
							{
								// Without parameters, the pattern is shown as is.
								result = bindingSpecification.Value;
							}
							else
							{
								result = String.Format(bindingSpecification.Value, parameter1.GetResolvedParameter());
							}
						}
						else
						{
							result = String.Format(bindingSpecification.Value,
								parameter1.GetResolvedParameter(),
								parameter2.GetResolvedParameter());
						}
					}
					else
					{
						result = String.Format(bindingSpecification.Value,
							parameter1.GetResolvedParameter(),
							parameter2.GetResolvedParameter(),
							parameter3.GetResolvedParameter());
					}
				}
				catch (FormatException)
				{
				}
				SetText(result);
			}
		}

		private void ApplyBoundValues()
		{
			// Other Type values leave the text unchanged.
			switch (Binding.BindingSpecification.Type)
			{
				case TextBindingTypesV2.Localisation:
					SetTextLocalisation();
					break;
				case TextBindingTypesV2.Format:
					SetTextFormatString();
					break;
			}
		}

		private void ConnectChangeListener(TextBindingStringParameterV2 parameter)
		{
			if (parameter != null && parameter.Type == TextBindingParameterTypesV2.DataBinding)
			{
				// Keyed by the compound binding's Key, so the same cached binding fixes both the
				// listener key and the value read in GetResolvedParameter.
				DataBindingManagerV2.Instance.AddListener(parameter.GetPartiallyResolvedParameter(), ApplyBoundValues);
			}
		}

		private void DisconnectChangeListener(TextBindingStringParameterV2 parameter)
		{
			// Uses the same key and delegate as the add; removal is skipped while
			// DataBindingManagerV2.IsQuitting is set.
			if (parameter != null && parameter.Type == TextBindingParameterTypesV2.DataBinding && !DataBindingManagerV2.IsQuitting)
			{
				DataBindingManagerV2.Instance.RemoveListener(parameter.GetPartiallyResolvedParameter(), ApplyBoundValues);
			}
		}
	}
}
