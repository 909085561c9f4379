/*
 * Keeps a tree of dotted feature names below a root node, filled by LoadFromRegistry from the
 * value names under HKCU\Software\<ProductRegistryKeyString>\Features. Setting HasAllFeatures
 * makes every name count as present, and QueryFeature then creates missing nodes on demand.
 */
using System;
using Gallera.Utility.Debug;
using Microsoft.Win32;

namespace Gallera.Utility.Features
{
    public class FeatureCollection
    {
        private readonly IDebugLogger _logger = DebugLogger.GetLogger();

        /// <summary>
        /// Public and writable; set it before LoadFromRegistry to read another product's key.
        /// </summary>
        public string ProductRegistryKeyString = "SynoVel";

        public const string FeaturesRegistryKeyString = "Features";

        private readonly Feature _rootFeature = new Feature("root");

        private bool _hasAllFeatures = false;

        /// <summary>
        /// Intermediate segments reuse existing nodes, but the last one is always appended as a new
        /// node, so adding "a.b" twice gives two children named b and queries find the first.
        /// </summary>
        public Feature AddFeature(string fullFeatureName)
        {
            Feature parentFeature = _rootFeature;

            string[] featureNames = fullFeatureName.Split('.');
            for (int i = 0; i < featureNames.Length - 1; i++)
            {
                Feature f = parentFeature.QueryFeature(featureNames[i]);

                if (f == null)
                {
                    f = new Feature(featureNames[i]);
                    parentFeature.SubFeatures.Add(f);
                }

                parentFeature = f;
            }

            Feature newFeature = new Feature(featureNames[featureNames.Length - 1]);
            parentFeature.SubFeatures.Add(newFeature);

            return newFeature;
        }

        public Feature QueryFeature(string featureName)
        {
            Feature f = _rootFeature.QueryFeature(featureName);
            // With HasAllFeatures set, a missing path is added and returned, so the result is then
            // never null.
            if (f == null && HasAllFeatures)
            {
                f = AddFeature(featureName);
            }

            return f;
        }

        public bool ContainsFeature(string featureName)
        {
            // Under HasAllFeatures this answers true without adding a node.
            return HasAllFeatures || _rootFeature.ContainsFeature(featureName);
        }

        public bool LoadFromRegistry()
        {
            using (RegistryKey rkFeatures = OpenRegistryKey())
            {
                if (rkFeatures == null)
                {
                    _logger.Log("打开特性列表注册表键失败");
                    return false;
                }

                // Only value names are used; the values' data is ignored.
                foreach (string featureStr in rkFeatures.GetValueNames())
                {
                    _logger.Log($"添加特性[{featureStr}]");
                    AddFeature(featureStr);
                }
            }

            return true;
        }

        /// <summary>
        /// Software and the product key are disposed here, while the returned Features key belongs
        /// to the caller; the product key is created when missing but the Features key is not, so
        /// without it this returns null.
        /// </summary>
        private RegistryKey OpenRegistryKey()
        {
            using (RegistryKey rkSoftware = Registry.CurrentUser.OpenSubKey(@"Software", true))
            {
                if (rkSoftware == null) return null;
                _logger.Log(@"已打开Software注册表键");
                using (RegistryKey rkThirdPartyProduct = rkSoftware.OpenSubKey(ProductRegistryKeyString, true) ?? rkSoftware.CreateSubKey(ProductRegistryKeyString, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (rkThirdPartyProduct == null) return null;
                    _logger.Log(@"已打开SynoVel注册表键");

                    return rkThirdPartyProduct.OpenSubKey(FeaturesRegistryKeyString, true);
                }
            }
        }

        public bool HasAllFeatures
        {
            get => _hasAllFeatures;
            set => _hasAllFeatures = value;
        }
    }
}
