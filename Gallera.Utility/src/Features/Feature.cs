/*
 * A named node in a tree of features, addressed by dot-separated paths relative to the node.
 */
using System;
using System.Collections.Generic;

namespace Gallera.Utility.Features
{
    public class Feature
    {
        private string _name;
        private List<Feature> _subFeatures;

        public Feature(string name)
        {
            Name = name;
            SubFeatures = new List<Feature>();
        }

        public string Name
        {
            get => _name;
            set => _name = value;
        }
        public List<Feature> SubFeatures
        {
            get => _subFeatures;
            set => _subFeatures = value;
        }

        /// <summary>
        /// True when the path resolves to a node below this one.
        /// </summary>
        public bool ContainsFeature(string featureName)
        {
            return null != QueryFeature(featureName);
        }

        /// <summary>
        /// Each dot-separated segment picks the first child with that exact name and descends; a
        /// missing segment gives null, so "a.b" needs a child a that has a child b, and the node's
        /// own name is never matched.
        /// </summary>
        public Feature QueryFeature(string featureName)
        {
            Feature tierFeature = this;
            foreach (string featureStr in featureName.Split('.'))
            {
                Feature subFeature = null;
                foreach (Feature f in tierFeature.SubFeatures)
                {
                    if (f.Name != featureStr) continue;

                    subFeature = f;
                    break;
                }

                if (subFeature == null)
                {
                    return null;
                }

                tierFeature = subFeature;
            }

            return tierFeature;
        }
    }
}
