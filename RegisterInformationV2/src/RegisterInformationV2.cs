/*
 * Builds a serializable registration record, extending UserInfo, from an XML string. FromXml reads
 * the first products, ukey and user elements in the document. Product names go into
 * RegisteredProducts, the ukey serialNumber text becomes SerialID bytes, and the user fields fill
 * the inherited properties. ReadText supplies each field and throws when a named element is
 * absent, so a missing ukey or user element, or any missing field, stops parsing. FromXml leaves
 * Properties and Extension unset.
 */
using System;
using System.Collections.Generic;
using UKeyInfo;
using System.Xml;

namespace RegisterInformationV2
{
    [Serializable]
    public class RegisterInformationV2 : UserInfo
    {
        private List<string> l_registeredProducts=null;
        public List<string> RegisteredProducts
        {
            get { return l_registeredProducts; }
            set { l_registeredProducts = value; }
        }

        private Dictionary<string, string> m_properties = null;
        public Dictionary<string, string> Properties
        {
            get { return m_properties; }
            set { m_properties = value; }
        }

        private object m_Extension;
        public object Extension
        {
            get { return m_Extension; }
            set { m_Extension = value; }
        }
        public static RegisterInformationV2 FromXml(string xml)
        {
            XmlDocument xd = new XmlDocument();
            // Setting XmlResolver to null before LoadXml keeps the document from resolving
            // external resources such as DTDs or entities.
            xd.XmlResolver = null;
            xd.LoadXml(xml);
            //産品
            var productsEnumerator = xd.GetElementsByTagName("products").GetEnumerator();
            if (productsEnumerator == null)
            {
                throw new Exception("注册信息文件非法");
            }
            // Only the first products element is used, and any later ones are ignored.
            productsEnumerator.MoveNext();
            XmlElement element_products = (XmlElement)productsEnumerator.Current;
            List<string> products = new List<string>();
            // A missing products element is not an error, and RegisteredProducts then ends up as
            // an empty list.
            if (element_products != null)
            {
                // Names are added in document order, so for <product name="A"/><product name="B"/>
                // the list is A, B.
                foreach (XmlElement element_product in element_products.ChildNodes)
                {
                    products.Add(element_product.GetAttribute("name"));
                }
            }
            //Key
            var keyEnumerator = xd.GetElementsByTagName("ukey").GetEnumerator();
            if (keyEnumerator == null)
            {
                throw new Exception("注册信息文件非法");
            }
            keyEnumerator.MoveNext();
            XmlElement element_key = (XmlElement)keyEnumerator.Current;
            // Unlike products, the ukey element is required.
            if (element_key == null)
            {
                throw new Exception("注册信息文件非法");
            }
            string serialNumberString = ReadText(element_key, "serialNumber");
            //User
            var userEnumerator = xd.GetElementsByTagName("user").GetEnumerator();
            if (userEnumerator == null)
            {
                throw new Exception("注册信息文件非法");
            }
            userEnumerator.MoveNext();
            XmlElement element_user = (XmlElement)userEnumerator.Current;
            if (element_user == null)
            {
                throw new Exception("注册信息文件非法");
            }
            // The record is created only after ukey and user have both been found.
            RegisterInformationV2 rInfo = new RegisterInformationV2();
            rInfo.UserID = ReadText(element_user,"id");
            rInfo.UserName = ReadText(element_user,"name");
            rInfo.Company = ReadText(element_user,"company");
            rInfo.Position = ReadText(element_user,"position");
            rInfo.Direction = ReadText(element_user,"direction");
            rInfo.ExtraInfo = ReadText(element_user, "extra");
            rInfo.SerialID = Gallera.Utility.ArrayUtility.ByteArrayFromHexString(serialNumberString);
            rInfo.RegisteredProducts = products;
            return rInfo;
        }
        /// <summary>
        /// Returns the InnerText of the first element with the given tag name found at any depth
        /// below node, so the text of nested elements is included. It never returns null, and it
        /// throws with the tag name in the message when no such element exists.
        /// </summary>
        private static string ReadText(XmlElement node,string name)
        {
            var en = node.GetElementsByTagName(name).GetEnumerator();
            if (en!=null)
            {
                en.MoveNext();
                XmlElement element = (XmlElement)en.Current;
                if (element != null)
                    return element.InnerText;
            }
            throw new Exception(string.Format("读取'{0}'失败",name));
        }
    }
}
