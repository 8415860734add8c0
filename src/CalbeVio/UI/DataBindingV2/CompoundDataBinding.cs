namespace CalbeVio.UI.DataBindingV2
{
    public class CompoundDataBinding
    {
        private const string FIELD_SEPERATOR = ".";
        private const string PROPERTY_SEPERATOR = ";";

        /// <summary>
        /// Null or empty input leaves Key and FieldOrProperty empty, so IsUnused is true and the
        /// inner type stays None.
        /// </summary>
        public CompoundDataBinding(string potentiallyCompoundKey)
        {
            string Key;
            string FieldOrProperty;
            if (!string.IsNullOrEmpty(potentiallyCompoundKey))
            {
                GetCompoundComponents(potentiallyCompoundKey, out Key, out FieldOrProperty);
            }
            else
            {
                Key = FieldOrProperty = string.Empty;
            }
            this.Key = Key;
            this.FieldOrProperty = FieldOrProperty;
        }

        public string Key { get; protected set; }

        public string FieldOrProperty { get; protected set; }

        /// <summary>
        /// Describes if the binding is a field of a property
        /// </summary>
        public CompoundDataBindingInnerTypes CompoundDataBindingInnerType { get; protected set; }

        public bool IsCompound() => !string.IsNullOrEmpty(FieldOrProperty);

        /// <summary>
        /// Describes if this is a a new/unused combined databinding, return true if we don't have a valid key
        /// and the fieldorproperty is filled
        /// </summary>
        /// <returns></returns>
        public bool IsUnused() => string.IsNullOrEmpty(Key);

        /// <summary>
        /// A "." anywhere wins over ";", even when the ";" comes later. "Player.Name" gives Key
        /// "Player", FieldOrProperty "Name", Field. "Player;Level" gives Property. "Bag;Item.Count"
        /// gives Key "Bag;Item", Field. A trailing separator gives an empty FieldOrProperty, so
        /// IsCompound is false although the type is set.
        /// </summary>
        private void GetCompoundComponents(string bindingName, out string key, out string fieldOrProperty)
        {
            CompoundDataBindingInnerType = CompoundDataBindingInnerTypes.None;
            key = bindingName;
            fieldOrProperty = string.Empty;

            //Calculating indexes 
            var FieldIndex = bindingName.LastIndexOf(FIELD_SEPERATOR);
            var PropertyIndex = bindingName.LastIndexOf(PROPERTY_SEPERATOR);
            if (FieldIndex == -1 && PropertyIndex == -1)
            {
                return;
            }

            //  Now that we have the proper indexes,
            // check where the seperator fall and get the respective key and FieldOrProperty
            if (FieldIndex != -1)
            {
                key = bindingName.Substring(0, FieldIndex);
                fieldOrProperty = bindingName.Substring(FieldIndex + 1);
                CompoundDataBindingInnerType = CompoundDataBindingInnerTypes.Field;
            }
            else if (PropertyIndex != -1)
            {
                key = bindingName.Substring(0, PropertyIndex);
                fieldOrProperty = bindingName.Substring(PropertyIndex + 1);
                CompoundDataBindingInnerType = CompoundDataBindingInnerTypes.Property;
            }
        }
    }
}
