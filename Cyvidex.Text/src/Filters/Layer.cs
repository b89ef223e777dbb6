/*
 * Defines the base of a tree of text transforms, each of which may carry nested sublayers, and
 * builds that tree from XML. A subclass's ApplyTo must store its own output in result before
 * calling the base ApplyTo. The base method reads result, not its argument, and feeds it through
 * the sublayers in order.
 */
namespace Cyvidex.Text.Filters {
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    public abstract class Layer {
        protected internal string description;
        protected internal List<Layer> layers;
        protected string result;

        protected Layer() { }

        public string Description {
            get { return description; }
            set { description = value; }
        }

        public List<Layer> Layers {
            get { return layers; }
        }

        /// <summary>
        /// Only the regex.replace type is handled; any other type throws NotImplementedException.
        /// The pattern, replacement and description children must exist, or reading Value throws.
        /// </summary>
        public static Layer Parse(XElement layer) {
            var type = layer.Attribute("type").Value;
            if (type == "regex.replace") {
                RegexReplaceLayer rx;
                if (Common.HasAttribute(layer, "regex.options")) {
                    rx = new RegexReplaceLayer(layer.Element("pattern").Value, layer.Element("replacement").Value,
                        layer.Attribute("regex.options").Value, null);
                }
                else {
                    rx = new RegexReplaceLayer(layer.Element("pattern").Value, layer.Element("replacement").Value);
                }
                rx.description = layer.Element("description").Value;
                foreach (var sl in layer.Elements("layer")) {
                    // The list is created only when a nested layer element exists, so a leaf layer
                    // keeps layers null.
                    if (rx.layers == null) {
                        rx.layers = new List<Layer>();
                    }
                    rx.layers.Add(Layer.Parse(sl));
                }
                return rx;
            }
            throw new NotImplementedException();
        }

        public virtual string ApplyTo(string value) {
            // Sublayers run only when this layer changed the text: if the pattern finds no match
            // in "dog", result equals value and the chain stops here.
            if (result != value && layers != null) {
                foreach (var layer in layers) {
                    result = layer.ApplyTo(result);
                }
            }
            return result;
        }

        public bool TryApplyTo(ref string value) {
            var original = value;
            value = ApplyTo(value);
            if (original != value) {
                return true;
            }
            return false;
        }
    }
}
