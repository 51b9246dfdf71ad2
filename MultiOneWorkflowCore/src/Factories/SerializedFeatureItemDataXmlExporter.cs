/*
 * Turns a tree of SerializedFeatureItemData into XML: a Features root, one element per top-level
 * item, and nested elements for child items, with leaves carrying the item value as text. One
 * Export overload saves the document to a file; the other returns the root's child nodes. Each
 * call starts a fresh XmlDocument in _savefile, and every helper builds on that shared field.
 * Element names come from item names through CreateElementStringName.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using FeatureGenerics.ViewModel;
using Utility;

namespace MultiOneWorkflowCore.Factories
{
   internal class SerializedFeatureItemDataXmlExporter : ISerializedFeatureItemDataExporter
   {
      /// <summary>
      /// Replaced on every export, so it only ever holds the document of the latest call.
      /// </summary>
      private XmlDocument _savefile;


      public void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFilePath)
      {
         // The path is checked before any XML is built, so an invalid path throws without touching
         // _savefile.
         if (!exportFilePath.IsValidFilePath())
         {
            throw new ArgumentException(FactoriesStrings.FilePathInvalid);
         }

         CreateSaveFile();
         FillSaveFile(serializedFeatureItemDatas);
         Save(exportFilePath);
      }


      public XmlNodeList Export(List<SerializedFeatureItemData> serializedFeatureItemDatas)
      {
         CreateSaveFile();
         var rootNode = _savefile.CreateElement("Features");
         _savefile.AppendChild(rootNode);

         foreach (var serializedFeatureItemData in serializedFeatureItemDatas)
         {
            var featureNode = _savefile.CreateElement(CreateElementStringName(serializedFeatureItemData.ItemName));
            rootNode.AppendChild(featureNode);

            foreach (var itemData in serializedFeatureItemData.ItemValues)
            {
               var itemNode = _savefile.CreateElement(CreateElementStringName(itemData.ItemName));
               featureNode.AppendChild(ExtendXmlStructure(_savefile, itemNode, itemData));
            }
         }

         // Returns the feature elements, which still belong to _savefile; the Features root itself
         // is not returned.
         return rootNode.ChildNodes;
      }


      private void CreateSaveFile()
      {
         _savefile = new XmlDocument();
      }


      private void FillSaveFile(List<SerializedFeatureItemData> data)
      {
         var rootNode = _savefile.CreateElement("Features");
         _savefile.AppendChild(rootNode);

         foreach (var serializedFeatureItemData in data)
         {
            var featureNode = _savefile.CreateElement(CreateElementStringName(serializedFeatureItemData.ItemName));
            rootNode.AppendChild(featureNode);

            foreach (var itemData in serializedFeatureItemData.ItemValues)
            {
               var itemNode = _savefile.CreateElement(CreateElementStringName(itemData.ItemName));
               featureNode.AppendChild(ExtendXmlStructure(_savefile, itemNode, itemData));
            }
         }
      }


      /// <summary>
      /// Creates an element for data, appends it under nodeToExtend, and returns that new element
      /// rather than nodeToExtend. An item with child values recurses once per child; otherwise it
      /// becomes a text leaf.
      /// </summary>
      private XmlNode ExtendXmlStructure(XmlDocument document, XmlNode nodeToExtend, SerializedFeatureItemData data)
      {
         XmlNode node;

         // Recursion ends at items whose ItemValues list is empty.
         if (data.ItemValues.Count > 0)
         {
            node = document.CreateElement(CreateElementStringName(data.ItemName));
            nodeToExtend.AppendChild(node);

            foreach (var item in data.ItemValues)
            {
               var itemNode = document.CreateElement(CreateElementStringName(item.ItemName));
               node.AppendChild(ExtendXmlStructure(document, itemNode, item));
            }
         }
         else
         {
            node = document.CreateElement(CreateElementStringName(data.ItemName));
            // Trailing NUL characters are trimmed, because XML text cannot contain them. For
            // example, "abc\0\0" becomes "abc".
            node.InnerText = data.ItemValue.TrimEnd('\0');
            nodeToExtend.AppendChild(node);
         }

         return node;
      }


      private void Save(string exportFilePath)
      {
         // Example: "out/report" is saved as "out/report.xml", while "out/report.txt" keeps its
         // extension.
         if (string.IsNullOrEmpty(Path.GetExtension(exportFilePath)))
         {
            exportFilePath += ".xml";
         }

         var fileDirectory = Path.GetDirectoryName(exportFilePath);

         // A bare file name has an empty directory part and needs nothing created. Only a named
         // directory that does not exist yet is created.
         if (!string.IsNullOrEmpty(fileDirectory) && !Directory.Exists(fileDirectory))
         {
            Directory.CreateDirectory(fileDirectory);
         }

         _savefile.Save(exportFilePath);
      }


      /// <summary>
      /// Turns an item name into an element name. Slashes become hyphens, a leading 0 becomes
      /// "zero", and the space-separated words are joined after ToUpperFirstLetter.
      /// </summary>
      private string CreateElementStringName(string name)
      {
         string cleanName = string.Empty;
         var tempName = name;

         if (tempName.Contains("/"))
         {
            tempName = tempName.Replace("/", "-");
         }

         if (tempName.StartsWith("0"))
         {
            // Only the first character is replaced. For example, "0/10V" first becomes "0-10V" and
            // then "zero-10V".
            tempName = "zero" + tempName.Remove(0, 1);
         }

         foreach (string word in tempName.Split(' '))
         {
            if (!string.IsNullOrEmpty(tempName))
            {
               string upperWord = word;

               // The digit test looks at the first character of the whole name, not of each word,
               // so either every word passes through ToUpperFirstLetter or none does.
               if (!char.IsDigit(tempName[0]))
               {
                  upperWord = upperWord.ToUpperFirstLetter();
               }

               cleanName += upperWord;
            }
         }

         return cleanName;
      }
   }
}
