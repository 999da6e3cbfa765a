/*
 * Keeps a per-stage ghost leaderboard in an XML document held by the DataBase base class, one
 * Member element per name. Each Member's Info child carries Time, URL, headerURL, nickName and
 * role. InsertData keeps members sorted by ascending time and capped at fifty. GetRankByRecord and
 * GetDataByRank count ranks from 1 in that order. The static helpers delete one stage's downloaded
 * files and XML, or the whole ghost folder.
 */
using System;
using System.IO;
using System.Xml;

public class GhostDataBase : DataBase
{
	/// <summary>
	/// Folder that holds both the stage XML files and the downloaded ghost files named after their
	/// URLs.
	/// </summary>
	private static string ghostFileDir_ = Common.GhostDownloadDataPath;
	/// <summary>
	/// Cap on members: InsertData trims above it and GetDataByRank clamps ranks to it.
	/// </summary>
	private const int memberNumMax = 50;
	
	/// <summary>
	/// Matches the five column names given to Init and the slots of the arrays built in
	/// InsertGhostData and GetDataByRank.
	/// </summary>
	private const int dataNum = 5;
	
    public GhostDataBase(string _stage) {
		string [] _datalist = {"Time", "URL", "headerURL", "nickName","role"};	
		// Stage "3" gives the name "GhostDataBase-3", which DeleteGhostDataBase later removes as
		// GhostDataBase-3.xml.
		Init ("GhostDataBase-" + _stage, ghostFileDir_, _datalist);
	}
	
	public bool InsertGhostData(string _name, double _time, string _url, string _headerUrl, string _nickName,int _role)
	{
		if (!isInit) {
			return false;
		}
		
		string [] _data = new string[dataNum];
		_data[0] = _time.ToString();
		_data[1] = _url;
		_data[2] = _headerUrl;
		_data[3] = _nickName;
		_data[4] = _role.ToString();
		return InsertData (_name, _data);
	}
	
	/// <summary>
	/// Returns false when a member with this name already has a time greater than or equal to
	/// _time, e.g. stored 62.0 and _time 60.5. Returns true when _time is larger or the name is
	/// absent.
	/// </summary>
	public bool IsNewData(string _name, double _time)
	{
		XmlElement _rootElem = xmlDoc.DocumentElement;
		
		int num = Convert.ToInt32 (_rootElem.GetAttribute ("MemberNum"));
		if (num != 0) {
			XmlNodeList memberNodeList = _rootElem.GetElementsByTagName("Member");		
			foreach (XmlElement _node in memberNodeList) {				
				XmlElement _infoNode = (XmlElement)_node.GetElementsByTagName("Info")[0];
				double x = Convert.ToDouble (_infoNode.GetAttribute ("Time"));
				string name = _node.GetAttribute ("Name");
				if (name == _name) {
					if (_time <= x) {
						return false;
					} else {
						return true;
					}
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// For each member, deletes the local file named by the last path segment of URL and of
	/// headerURL. For example, a URL ending in /g1.dat removes ghostFileDir_ + "g1.dat". new Uri
	/// throws UriFormatException on an empty or relative attribute.
	/// </summary>
	private void DeleteGhostFile()
	{
		if (!isInit) {
			return;
		}
		if (File.Exists (filePath)) {
			XmlElement _rootElem = xmlDoc.DocumentElement;
			XmlNodeList memberNodeList = _rootElem.GetElementsByTagName("Member");		
			foreach (XmlElement _node in memberNodeList) {				
				XmlElement _infoNode = (XmlElement)_node.GetElementsByTagName("Info")[0];
				string url = _infoNode.GetAttribute ("URL");
				string _headerUrl = _infoNode.GetAttribute ("headerURL");
				string _filePath = string.Empty;
				
				// url 沒轉檔
				Uri _uri = new Uri (url);
				_filePath = ghostFileDir_ + _uri.Segments [_uri.Segments.Length - 1];
				if (File.Exists(_filePath)) {
					File.Delete(_filePath);
				}
				
				_filePath = string.Empty;
				Uri _uri_header = new Uri (_headerUrl);
				_filePath = ghostFileDir_ + _uri_header.Segments [_uri_header.Segments.Length - 1];
				if (File.Exists (_filePath)) {
					File.Delete (_filePath);
				}
			}
		}		
	}	
	
	public static void DeleteGhostDataBase(string _stage)
	{	
		GhostDataBase ghostDB = new GhostDataBase (_stage);
		// Load must run first so xmlDoc holds this stage's members before their files are removed.
		ghostDB.Load ();
		ghostDB.DeleteGhostFile ();
		
		string fileName = ghostFileDir_ + "GhostDataBase-" + _stage + ".xml";
		if (File.Exists (fileName)) {
			File.Delete (fileName);
		}
	}
	
	public static void DeleteAllDatabase()
	{	
		if (Directory.Exists (ghostFileDir_)) {
			string[] fileList = Directory.GetFileSystemEntries (ghostFileDir_);
			
			foreach (string file in fileList) {
				if (File.Exists (file)) {
					FileInfo _fileInfo = new FileInfo (file);
					// File.Delete throws UnauthorizedAccessException on a read-only file, so the
					// flag is cleared first. Attributes.ToString lists "ReadOnly" whenever that
					// flag is set.
					if (_fileInfo.Attributes.ToString ().IndexOf ("ReadOnly") != -1) {
						_fileInfo.Attributes = FileAttributes.Normal;
					}
					File.Delete (file);
				} else {
					// Entries that are not files are folders and are removed with all their
					// contents.
					Directory.Delete (file, true);
				}	
			}
		}
	}
	
	
	/// <summary>
	/// Inserts before the first member with a larger time, or after the last one, and removes a
	/// later entry of the same name. An existing name met first is updated only when the new time
	/// is not larger, and returns before any trimming. At most one member is dropped per call.
	/// </summary>
	virtual protected bool InsertData(string _name, string [] _data)
	{	
		bool isMovingFirstNode = false;
		
		XmlElement _rootElem = xmlDoc.DocumentElement;
		// Time comes from _data[0] as formatted by InsertGhostData.
		double time = Convert.ToDouble(_data[0]);
		
		int num = Convert.ToInt32 (_rootElem.GetAttribute ("MemberNum"));
        if (num != 0)
        {
			// 寻找排在这个时间的member
			XmlNodeList memberNodeList = _rootElem.GetElementsByTagName("Member");
			int i = 0;
			
			foreach (XmlElement _node in memberNodeList)
            {
				// i is the 1-based position of _node, so the cleanup below looks only at members
				// after it.
				i++;
                XmlElement _infoNode = (XmlElement)_node.GetElementsByTagName("Info")[0];
				
                double x = Convert.ToDouble(_infoNode.GetAttribute("Time"));
				
                string name = _node.GetAttribute("Name");
                if (name == _name)
                {
					// 所有玩家
                    if (time <= x)
                    {
                        _infoNode.SetAttribute("Time", _data[0]);	// 修改Time
						return true;
                    }
                    return false;
                }
                // Times 50, 55 and 60 with a new 56 insert it before 60.
                if (x > time)
                {
                    // A slower entry of the same name further down gives way to this one.
                    for (int j = memberNodeList.Count - 1; j >= i; j--)
                    {
                        if (((XmlElement)memberNodeList[j]).GetAttribute("Name") == _name)
                        {
                            _rootElem.RemoveChild(memberNodeList[j]);
                        }
                    }
                    AddChildBefore(_name, _data, _node);
                    break;
                }
                
                // i equal to the count means the last member was reached with no slower one found.
                if (i == memberNodeList.Count && i <= memberNumMax)
                {
                    AddChildAfter(_name, _data, _node);
                    // A full list drops this new, slowest member again below.
                    break;
                }
            }
        }
        else
        {
			// Xml为空的时候，这是第一个
			AddChild(_name, _data);
        }

		// This count is the list after the insert, so fifty-one members drop back to fifty.
		num = _rootElem.ChildNodes.Count;
		if (num > memberNumMax) {
			// 超出数量
			if (isMovingFirstNode) {
				// isMovingFirstNode stays false in this method, so the slowest member, the last
				// child, is the one removed.
				_rootElem.RemoveChild (_rootElem.FirstChild);
			}
			else {
				_rootElem.RemoveChild (_rootElem.LastChild);
			}
			num--;
		}
		
		// Keeps MemberNum equal to the number of child elements, which IsNewData and later inserts
		// rely on.
		_rootElem.SetAttribute ("MemberNum", num.ToString ());
		
		return true;
	}
	
	// 取得時間在資料庫裡的Rank
	public int GetRankByRecord(float _time)
	{
		// Returns the 1-based position of the first member slower than _time, e.g. 3 for 56 among
		// 50, 55, 60. An equal time ranks after the existing one, a time slower than all members
		// gets count + 1, and an uninitialised database gives -1.
		if (!isInit) {
			return -1;
		}
		int iIndex = 0;	// member index
		XmlElement _rootElem = xmlDoc.DocumentElement;

		// 寻找排在这个时间的member
		XmlNodeList memberNodeList = _rootElem.GetElementsByTagName("Member");		
		foreach (XmlElement _node in memberNodeList) {	
			iIndex++;
			XmlElement _infoNode = (XmlElement)_node.GetElementsByTagName("Info")[0];
			double time = Convert.ToDouble (_infoNode.GetAttribute ("Time"));
			
			if (time > _time) {
				return iIndex;
			}				
		}
		return _rootElem.ChildNodes.Count + 1;
	}
	
	/// <summary>
	/// Returns null for a rank of 0 or less, an uninitialised database, or a rank past the last
	/// member. Ranks above fifty are read as fifty.
	/// </summary>
	public string [] GetDataByRank(int _rank)
	{	
		if (!isInit ||_rank <=0) {
			return null;
		}
		
		if (_rank > memberNumMax) {
			_rank = memberNumMax;
		}
		
		string [] data = new string[dataNum];
		int iIndex = 0;	// member index
		XmlElement _rootElem = xmlDoc.DocumentElement;
		
		// 寻找排在这个时间的member
		XmlNodeList memberNodeList = _rootElem.GetElementsByTagName("Member");		
		foreach (XmlElement _node in memberNodeList) {	
			iIndex++;
			if (iIndex == _rank) {
				XmlElement _infoNode = (XmlElement)_node.GetElementsByTagName("Info")[0];
				data [0] = _infoNode.GetAttribute ("Time");
				data [1] = _infoNode.GetAttribute ("URL");
				data [2] = _infoNode.GetAttribute ("headerURL");		
				data [3] = _infoNode.GetAttribute ("nickName");						
				data [4] = _infoNode.GetAttribute ("role");
				return data;
			}
		}
		return null;
	}
}
