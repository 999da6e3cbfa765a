/*
 * Keeps named records in an XML file. Init must run first: it sets the file path and attribute
 * names, and Reset, AddChild and GetDataNum do nothing or return 0 before it. Load then reads the
 * file, or builds an empty root element named after the data and saves it. Each record is a Member
 * element with a Name and an Info child, holding one attribute per infoName entry plus a Date.
 * Every insert rewrites the root's MemberNum with the current child count.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;

public class DataBase
{
    protected string fileName = string.Empty;
    protected string filePath = string.Empty;
    protected string[] infoName;

    protected bool isInit = false;
    protected bool hasLoad = false;

    protected XmlDocument xmlDoc;

    public DataBase()
    {
    }

    /// <summary>
    /// Turns each value into text with ToString before appending. _data needs at least as many
    /// entries as infoName, because CreateNode indexes the values by infoName.
    /// </summary>
    protected virtual bool InsertData<T>(string _name, T[] _data)
    {
        string[] tmpData = new string[_data.Length];
        for(int i=0;i < _data.Length;i++)
        {
            tmpData[i] = _data[i].ToString();
        }
        AddChild(_name, tmpData);

        return true;
    }

    public void Init(string _dataName, string _path, string[] _infoName)
    {
        fileName = _dataName;
        // The parts are joined as given, so Init("Score", "Data/", names) gives "Data/Score.xml",
        // and _path must end with its separator.
        filePath = _path + _dataName + ".xml";
        infoName = _infoName;
        isInit = true;
    }

    public void Save()
    {
        xmlDoc.Save(filePath);
    }

    public void Load()
    {
        // Loading happens once per instance; later calls keep the document already in memory.
        if(hasLoad)
        {
            return;
        }

        xmlDoc = new XmlDocument();
        // Without a resolver, external references in the file are not fetched while loading.
        xmlDoc.XmlResolver = null;

        if (!File.Exists(filePath))
        {
            Reset();
            Save();
        }
        else
        {
            xmlDoc.Load(filePath);
        }
        hasLoad = true;
    }

    public void Reset()
    {
        if(!isInit)
        {
            return;
        }

        // Drops all nodes before building a fresh root with MemberNum 0.
        xmlDoc.RemoveAll();

        XmlNode setRoot = xmlDoc.CreateElement(fileName);
        xmlDoc.AppendChild(setRoot);

        XmlElement docEle = xmlDoc.DocumentElement;
        docEle.SetAttribute("MemberNum", "0");
    }

    private XmlElement CreateNode(string _name, string[] _attribute)
    {
        XmlElement pNode = xmlDoc.CreateElement("Member");
        pNode.SetAttribute("Name", _name);

        XmlElement cNode = xmlDoc.CreateElement("Info");
        for (int i = 0; i < infoName.Length; i++)
        {
            cNode.SetAttribute(infoName[i], _attribute[i]);
            pNode.AppendChild(cNode);
        }

        // Each record is stamped with the local time it was created.
        cNode.SetAttribute("Date", DateTime.Now.ToString());
        pNode.AppendChild(cNode);

        return pNode;
    }

    public void AddChild(string _name, string[] _attribute)
    {
        if(!isInit)
        {
            return;
        }

        XmlElement docEle = xmlDoc.DocumentElement;
        docEle.AppendChild(CreateNode(_name, _attribute));
        UpdateDataNum();
    }

    protected void AddChildBefore(string _name, string[] _attribute, XmlElement refChild)
    {
        if(!isInit)
        {
            return;
        }

        XmlElement docEle = xmlDoc.DocumentElement;
        docEle.InsertBefore(CreateNode(_name, _attribute), refChild);
        UpdateDataNum();
    }

    protected void AddChildAfter(string _name, string[] _attribute, XmlElement refChild)
    {
        if(!isInit)
        {
            return;
        }

        XmlElement docEle = xmlDoc.DocumentElement;
        docEle.InsertAfter(CreateNode(_name, _attribute), refChild);
        UpdateDataNum();
    }

    protected void UpdateDataNum()
    {
        XmlElement docEle = xmlDoc.DocumentElement;
        // Counts every child of the root, which here means Member elements.
        int dataNum = docEle.ChildNodes.Count;
        docEle.SetAttribute("MemberNum", dataNum.ToString());
    }

     public int GetDataNum()
    {
        if(!isInit)
        {
            return 0;
        }

        XmlElement docEle = xmlDoc.DocumentElement;
        return docEle.ChildNodes.Count;
    }
}
