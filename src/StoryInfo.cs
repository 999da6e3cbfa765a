/*
 * A lazily created shared holder of twelve story blurbs and their titles, looked up by a
 * zero-based index. The constructor picks the blurb text from Common.sLanguage only once, so a
 * later language change does not affect the cached instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryInfo
{
	/// <summary>
	/// Parallel to m_List_InfoText by index.
	/// </summary>
	List<string> 		m_List_InfoTitle;
	/// <summary>
	/// Holds twelve entries for English or Chinese and stays empty for any other language, in which
	/// case every getContentInfo call throws.
	/// </summary>
	List<string> 		m_List_InfoText;		
	/// <summary>
	/// Null until getInstance first runs.
	/// </summary>
	static StoryInfo 	m_Instance = null;
	
	/// <summary>
	/// Public, so callers can build separate instances besides the one getInstance caches.
	/// </summary>
	public StoryInfo()
	{
		m_List_InfoTitle  = new List<string>();
		m_List_InfoText  = new List<string>();
		// Only Eng and Chs are handled; the text strings carry \n to break lines for display.
		if(Common.sLanguage == Common.Language.Eng)
		{
			// Entries are added in order, so each one's position is the index callers pass to
			// getContentInfo.
			m_List_InfoText.Add("Customize bikes, enhance performace,\nsharpen skills and race at the unlimited speed!\nThis is the world of Speed Rider!\nAre you ready to race against Mia on the SUNSET DAM?");
			m_List_InfoText.Add("Fortress is one of the thoughest fleets in Asia,\nwith Willy being their youngest Rider.\nHe has full confident on his bike and wants to see what you are\nmade of.");
			m_List_InfoText.Add("Willy has been looking for a worthy candidate since your last\nencounter.\nIf you win this two-on-one race,\nyou might get the chance to join the legendary Fortress fleet?");
			m_List_InfoText.Add("Lily is the Ace bike designer and Vivian is one of Fortress's best\nriders. They always show up together.\nThese two have prepared a special crazy training plan for you,\nthe newest memeber of Fortress, in MIDNIGHT CITY.");
			m_List_InfoText.Add("Johnson is one of the craziest racers of the Lon Fleet.\nLon is led by Tyrant, an exile of Fortress.\nJohnson has unprecedented strength,\nnow he stands in your way and challenges you to a race.");
			m_List_InfoText.Add("Craze, king of the racing world in ORIENT PORT,\nis notorious for his crazy driving and cruelty.\nLuo now teams up with Johnson of the Lon Fleet,\nand the duo is about to give you a very hard time.");
			m_List_InfoText.Add("After defeating Lon's Riders, you discovered that Tyrant has taken\nAurora, the ultimate bike of Fortress.\nYour quest to reclaim Aurora takes you to POLAR TOWN,\nand a mysterious Rider named Chang from China.");
			m_List_InfoText.Add("You arrived at Lon's base to see Tyrant racing furiously against\na mysterious rider with amazing skills.\nIn order to take back Aurora,\nyou decide to join the battle!");
			m_List_InfoText.Add("Lilith is in charge of Lon's customizations and is very close to\nTyrant.\nHaving previously worked on Aurora,\nher great understanding on bikes makes her a tough opponent.");
			m_List_InfoText.Add("ORIENT PORT is the stage for the final battle.\nShawn, the Fortress Captain,is going to give you a special\nmidnight traning so as to make you stronger and faster.\nTry to defeat the top notch drivers in Fortress!");
			m_List_InfoText.Add("Lon's crazy riders are coming at you one after another.\nWith no time to lose, you must knock all of them down quickly.");
			m_List_InfoText.Add("Fighting against the ultimate combination of Tyrant and Aurora,\ncan you hang on to the end and get the final victory with the\nhelp of Fortress?");
		}else if(Common.sLanguage == Common.Language.Chs)
		{
			m_List_InfoText.Add("改裝車體，提升性能，練就技巧，並進行毫無限制的狂飆賽事，這\n就是SPEED RIDER的世界！你在SUNSET DAM遭遇了第一個對手凌雪，\n你準備好了嗎？");
			m_List_InfoText.Add("Fortress是亞洲圈內的最強車隊。凌威是Fortress內的年輕改裝車\n手，對於自己精心打造的車輛有相當自信，並想見識看看你的實力。");
			m_List_InfoText.Add("在上回見識過你的實力之後，凌威正在尋找有潛力的車手，如果能贏\n得這場二對一的比賽，就可以加入傳說中的Fortress？！");
			m_List_InfoText.Add("莉與冬晴是Fortress的車輛設計者與王牌女車手，兩人如影隨形，對\n於剛進入Fortress的你提出了狂飆於MIDNIGHT CITY的特訓計畫…");
			m_List_InfoText.Add("強森是由Fortress叛徒狂人炎隴所率領的Lon車隊旗下的瘋狂車手\n之一，有著無與倫比的力量，擋住了你的去路並提出挑戰…");
			m_List_InfoText.Add("ORIENT PORT車界霸主狂羅，有著幾近瘋狂的駕駛方式，毫無人性的\n惡劣性格。和強森搭配的Lon車隊黃金雙人組合將與你在夜路纏鬥。");
			m_List_InfoText.Add("你連續擊敗Lon車隊的高手，為了找到炎隴，奪回Fortress失去的\n終極車輛「極光」，你前往POLAR TOWN時卻遇見來自中國的神秘\n車手，「張」。");
			m_List_InfoText.Add("追尋到Lon車隊根據地，遇見炎隴與一名神密東洋車手正激烈追逐，\n為了奪回極光，你加入這場亂鬥，但這名神秘車手車技驚人！");
			m_List_InfoText.Add("莉莉絲是Lon車隊的改裝研究者，與炎隴關係密切，曾對極光進行了\n改裝，對車輛瞭若指掌的她將會是一個難纏的對手！");
			m_List_InfoText.Add("ORIENT PORT是最終的決鬥舞台。Fortress的隊長疾風為了使你變\n的更強、更快，在東方大港對你進行深夜特訓！嘗試贏過那些\nFortress最好的車手吧！");
			m_List_InfoText.Add("Lon車隊的瘋狂車手們逐一擋住你的去路，你得在這裡速戰速決，\n將他們全部擊敗吧。");
			m_List_InfoText.Add("面對炎隴與極光的終極組合，你在Fortress的幫助下走到終點，\n現在能否贏得最終勝利？");	
		}
		
		// Titles are added for every language and are just the one-based position, so title index
		// i is the string of i + 1; for example, index 0 gives "1".
		m_List_InfoTitle.Add("1");
		m_List_InfoTitle.Add("2");
		m_List_InfoTitle.Add("3");
		m_List_InfoTitle.Add("4");
		m_List_InfoTitle.Add("5");
		m_List_InfoTitle.Add("6");
		m_List_InfoTitle.Add("7");
		m_List_InfoTitle.Add("8");
		m_List_InfoTitle.Add("9");
		m_List_InfoTitle.Add("10");
		m_List_InfoTitle.Add("11");
		m_List_InfoTitle.Add("12");		
		
	}
	
	/// <summary>
	/// The first call constructs the instance, and every later call returns that same object.
	/// </summary>
	public static StoryInfo getInstance()
	{
		if(m_Instance == null){
			m_Instance = new StoryInfo();
		}
		return m_Instance;
	}
	
	/// <summary>
	/// Indexes outside 0 to 11 throw ArgumentOutOfRangeException from the list.
	/// </summary>
	public string getTitleInfo(int idx)
	{
		return m_List_InfoTitle[idx];
	}
	
	/// <summary>
	/// Uses the same index as getTitleInfo, so blurb i and title i belong to the same entry.
	/// </summary>
	public string getContentInfo(int idx)
	{
		return m_List_InfoText[idx];
	}
}
