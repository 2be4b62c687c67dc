/*
 * Holds the UI strings for two languages and a pool of player names, all filled in Awake. _en and
 * _ru map the same short keys to display text, so a caller picks a dictionary by language and then
 * indexes it by key. names is the full pool, and namesCopy is a working copy that restoreNames
 * rebuilds from it. Awake runs before Start on the scene's other scripts, so the tables are
 * already filled when those scripts read them in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : MonoBehaviour {

	/// <summary>
	/// Keys are short lookup names; values may hold \n, which breaks the label onto a new line when
	/// it is rendered.
	/// </summary>
	public Dictionary<string,string> _en = new Dictionary<string,string>();
	/// <summary>
	/// Every key in _en also appears here, plus one extra plural key that only _ru has.
	/// </summary>
	public Dictionary<string,string> _ru = new Dictionary<string,string>();

	// Use this for initialization
	void Awake () {
		// Indexer assignment adds or overwrites, so a repeated key keeps its last value; Add would
		// throw instead.
		_en["upgrades"] = "UPGRADES";
		_en["menu"] = "MENU";
		_en["upgrd1"] = "HEALTH";
		_en["upgrd2"] = "FIRE SPEED";
		_en["upgrd3"] = "ACCURACY";
		_en["upgrd4"] = "DAMAGE";
		_en["upgrd5"] = "SPEED";
		_en["upgrd6"] = "MAX SHIELD";
		_en["skillpoints"] = "SKILL POINTS";
		_en["ship"] = "SHIP";
		_en["play"] = "PLAY";
		_en["buy"] = "BUY";
		_en["doubledamage"] = "DOUBLE DAMAGE";

		_en["matchresult"] = "MATCH RESULT";
		_en["coins"] = "COINS";
		_en["coinstotal"] = "TOTAL COINS";
		_en["coinsmatch"] = "MATCH COINS";
		_en["beginsin"] = "MATCH BEGINS IN";
		_en["beginsmatch"] = "MATCH TIME";
		_en["beginsyou"] = "YOU'LL ENTER IN";
		_en["coinsavailable"] = "COINS AVAILABLE";
		_en["selectbooster"] = "SELECT BOOSTER";
		_en["bonusdaily"] = "DAILY BONUS";
		_en["bonusdailytext"] = "COME AND PLAY TOMORROW\nTO EARN MORE";

		_en["bonusexp"] = "SKILL POINT EARNED!";
		_en["bonusexptext"] = "NOW YOU CAN UPGRADE\nYOUR SHIP";
		_en["shieldisfull"] = "SHIELD IS FULL";
		_en["disconnectedlost"] = "...CONNECTION LOST...";
		_en["disconnectedinactive"] = "DISCONNECTED\nDUE TO INACTIVITY";
		_en["settings"] = "SETTINGS";
		_en["setsound"] = "SOUND";
		_en["setresetlabel"] = "RESET PROGRESS";
		_en["setresetbutton"] = "RESET";
		_en["setqualitylabel"] = "QUALITY";
		_en["setqualitymed"] = "MEDIUM";
		_en["setqualityhigh"] = "HIGH";
		_en["settingssend"] = "FOUND A BUG OR HAVE A SUGGESTION ?";
		_en["back"] = "BACK";
		_en["enternamelabel"] = "TYPE YOUR NAME";
		_en["enternamewarning"] = "NAME SHOULD BE\nBETWEEN 5 AND 14 CHARACTERS";
		_en["roomstartin"] = "START IN";
		_en["roomconnecting"] = "CONNECTING";
		_en["messagename"] = "NAME";
		_en["messageemail"] = "EMAIL";
		_en["messagesent"] = "THANK YOU!";
		_en["messagenointernet"] = "NO INTERNET CONNECTION\nTRY LATER";
		_en["nomoneylabel"] = "NOT ENOUGH COINS ?";
		_en["speeduplabel"] = "SPEED UP YOUR PROGRESS!";
		_en["speedupcoins"] = "DOUBLE COINS\nFOR 1 DAY";
		_en["speedupxp"] = "DOUBLE XP\nFOR 1 DAY";
		_en["booster1"] = "BORN\nWITH SHIELD";
		_en["booster2"] = "SPEED\nFIRE";
		_en["booster3"] = "SNIPER";
		_en["booster4"] = "RECOVERY";
		_en["booster5"] = "DOUBLE\nLIFE";
		_en["booster6"] = "SPEED\nRUNNER";
		_en["resetpointslabel"] = "RESET SKILL POINTS\nFOR THIS SHIP ?";
		// {0} is a composite-format placeholder: string.Format("{0} FOR", 300) gives "300 FOR".
		_en["resetpointsoktext"] = "{0} FOR";
		_en["resetpointsnopart1"] = "YOU NEED";
		_en["resetpointsnopart2"] = "COINS TO RESET";
		// English has only these two plural keys, _one and _many.
		_en["resetpoints_one"] = "POINT";
		_en["resetpoints_many"] = "POINTS";
		_en["resetpointsbtnok"] = "RESET";
		_en["offerlabel"] = "LIMITED TIME OFFER!";
		_en["offerx2label"] = "DOUBLE COINS + DOUBLE XP\nFOR 1 DAY 30% OFF !";
		_en["offercoinslabel1"] = "MAKE ANY PURCHASE\nIN THE SHOP AND GET";
		_en["offercoinslabel2"] = "BONUS COINS!";
		_en["offercoinsbutton"] = "TO THE SHOP";

		_en["offernotifends"] = "Secial Offer ends in 10 minutes";
		_en["notifdailyreward"] = "Don't miss your daily reward today!";

		_en["changenicklabel"] = "CHANGE YOUR NICKNAME";
		_en["changenickbutton"] = "CHANGE";

		_en["promocodeused"] = "THIS CODE\nALREADY USED OR INVALID";
		_en["promocodgot"] = "YOU GOT";
		_en["promocodewait"] = "TO ENTER A NEW CODE\nWAIT 5 MINUTES";


		
		// Reading a key missing from the chosen dictionary with the indexer throws
		// KeyNotFoundException, so both tables need each key that is looked up in either language.
		_ru["upgrades"] = "УЛУЧШЕНИЯ";
		_ru["menu"] = "МЕНЮ";
		_ru["upgrd1"] = "ЗДОРОВЬЕ";
		_ru["upgrd2"] = "СКОРОСТЬ ОГНЯ";
		_ru["upgrd3"] = "МЕТКОСТЬ";
		_ru["upgrd4"] = "УРОН";
		_ru["upgrd5"] = "СКОРОСТЬ";
		_ru["upgrd6"] = "МАКС. ЩИТ";
		
		_ru["skillpoints"] = "ОЧКИ ОПЫТА";
		_ru["ship"] = "КОРАБЛЬ";
		_ru["play"] = "В БОЙ!";
		_ru["buy"] = "КУПИТЬ";
		_ru["doubledamage"] = "ДВОЙНОЙ УРОН";
		
		_ru["matchresult"] = "РЕЗУЛЬТАТ МАТЧА";
		_ru["coins"] = "МОНЕТЫ";
		_ru["coinstotal"] = "ВСЕГО МОНЕТ";
		_ru["coinsmatch"] = "МОНЕТ ЗА МАТЧ";
		_ru["beginsin"] = "МАТЧ НАЧНЁТСЯ ЧЕРЕЗ";
		_ru["beginsmatch"] = "ВРЕМЯ МАТЧА";
		_ru["beginsyou"] = "ДО СТАРТА";
		_ru["coinsavailable"] = "ДОСТУПНО МОНЕТ";
		_ru["selectbooster"] = "ВЫБЕРИТЕ БУСТЕР";
		_ru["bonusdaily"] = "ЕЖЕДНЕВНАЯ НАГРАДА";
		_ru["bonusdailytext"] = "ПРИХОДИТЕ ИГРАТЬ ЗАВТРА\nЧТОБЫ ПОЛУЧИТЬ ЕЩЁ";
		
		_ru["bonusexp"] = "УРОВЕНЬ ПОВЫШЕН!";
		_ru["bonusexptext"] = "ТЕПЕРЬ ВЫ МОЖЕТЕ УЛУЧШИТЬ\nВАШ КОРАБЛЬ";
		_ru["shieldisfull"] = "ЩИТ ЗАПОЛНЕН";
		_ru["disconnectedlost"] = "...РАЗРЫВ СВЯЗИ...";
		_ru["disconnectedinactive"] = "ОТКЛЮЧЁН\nЗА БЕЗДЕЙСТВИЕ";
		_ru["settings"] = "НАСТРОЙКИ";
		_ru["setsound"] = "ЗВУК";
		_ru["setresetlabel"] = "СБРОСИТЬ ПРОГРЕСС";
		_ru["setresetbutton"] = "СБРОСИТЬ";
		_ru["setqualitylabel"] = "КАЧЕСТВО";
		_ru["setqualitymed"] = "СРЕДНЕЕ";
		_ru["setqualityhigh"] = "ВЫСОКОЕ";
		_ru["settingssend"] = "НАШЛИ ОШИБКУ ИЛИ ЕСТЬ ПРЕДЛОЖЕНИЕ ?";
		_ru["back"] = "НАЗАД";
		_ru["enternamelabel"] = "ВВЕДИТЕ ВАШ НИК";
		_ru["enternamewarning"] = "НИК ДОЛЖЕН БЫТЬ\nОТ 5 ДО 14 ЗНАКОВ";
		_ru["roomstartin"] = "СТАРТ ЧЕРЕЗ";
		_ru["roomconnecting"] = "СОЕДИНЕНИЕ";
		_ru["messagename"] = "ИМЯ";
		_ru["messageemail"] = "EMAIL";
		_ru["messagesent"] = "СПАСИБО!";
		_ru["messagenointernet"] = "НЕТ ИНТЕРНЕТ СОЕДИНЕНИЯ\nПОПРОБУЙТЕ ПОЗЖЕ";
		
		_ru["nomoneylabel"] = "НЕ ХВАТАЕТ МОНЕТ ?";
		_ru["speeduplabel"] = "УСКОРЬ СВОЙ ПРОГРЕСС!";
		_ru["speedupcoins"] = "ДВОЙНЫЕ МОНЕТЫ\nНА 1 ДЕНЬ";
		_ru["speedupxp"] = "ДВОЙНОЙ ОПЫТ\nНА 1 ДЕНЬ";
		_ru["booster1"] = "РОЖДЁННЫЙ\nСО ЩИТОМ";
		_ru["booster2"] = "БЫСТРЫЙ\nСТРЕЛОК";
		_ru["booster3"] = "СНАЙПЕР";
		_ru["booster4"] = "ИСЦЕЛЕНИЕ";
		_ru["booster5"] = "ДВОЙНАЯ\nЖИЗНЬ";
		_ru["booster6"] = "БЫСТРЕЕ\nВЕТРА";
		_ru["resetpointslabel"] = "СБРОСИТЬ ОЧКИ ОПЫТА\nДЛЯ ЭТОГО КОРАБЛЯ ?";
		// Keeps the {0} placeholder, so one string.Format call works with either table.
		_ru["resetpointsoktext"] = "{0} ЗА";
		_ru["resetpointsnopart1"] = "ВАМ НУЖНО";
		_ru["resetpointsnopart2"] = "МОНЕТ ЧТОБЫ СБРОСИТЬ";
		_ru["resetpoints_one"] = "ОЧКО";
		// Only _ru has this key, so reading it from _en with the indexer would throw.
		_ru["resetpoints_twotofour"] = "ОЧКА";
		_ru["resetpoints_many"] = "ОЧКОВ";
		_ru["resetpointsbtnok"] = "СБРОСИТЬ";
		_ru["offerlabel"] = "СПЕЦИАЛЬНОЕ ПРЕДЛОЖЕНИЕ!";
		// This value has one more \n than its _en counterpart, so the label renders on three lines
		// instead of two.
		_ru["offerx2label"] = "ДВОЙНЫЕ МОНЕТЫ +\nДВОЙНОЙ ОПЫТ\nНА 1 ДЕНЬ, СКИДКА 30% !";
		_ru["offercoinslabel1"] = "СОВЕРШИТЕ ЛЮБУЮ\nПОКУПКУ И ПОЛУЧИТЕ";
		_ru["offercoinslabel2"] = "БОНУСНЫХ МОНЕТ!";
		_ru["offercoinsbutton"] = "В МАГАЗИН";
		
		_ru["offernotifends"] = "Специальное предложение заканчивается через 10 минут";
		_ru["notifdailyreward"] = "Не пропустите еждневную награду сегодня!";
		
		_ru["changenicklabel"] = "ИЗМЕНИТЬ НИК";
		_ru["changenickbutton"] = "ИЗМЕНИТЬ";
		
		_ru["promocodeused"] = "КОД НЕДЕЙСТВИТЕЛЬНЫЙ\nИЛИ УЖЕ ИСПОЛЬЗОВАН";
		_ru["promocodgot"] = "ВЫ ПОЛУЧИЛИ";
		_ru["promocodewait"] = "ПОДОЖДИТЕ 5 МИНУТ ДЛЯ\nВВОДА НОВОГО КОДА";

		// After Awake the pool holds these 96 entries in insertion order; List allows duplicates,
		// so a name added twice would appear twice.
		names.Add ("bobbi_rat");
		names.Add ("WoogaBill");
		names.Add ("MaxShooteR");
		names.Add ("FunnyKiller");
		names.Add ("buba_gamer");
		names.Add ("[LONEWOOLF]");
		names.Add ("(__O=O__)");
		names.Add ("(UA)master");
		names.Add ("destructor");
		names.Add ("Alpha_gameR");
		names.Add ("ЯoooR");
		names.Add ("soundblaster");
		names.Add ("PhobiJones");
		names.Add ("zombiesLover");
		names.Add ("yozik");
		names.Add ("_makaronen_");
		names.Add ("z0rg666");
		names.Add ("terminator");
		names.Add ("CameraMen");
		names.Add ("OnlinemasteR");
		names.Add ("playWithMe");
		names.Add ("I'll kill you");
		names.Add ("walter[US]");
		names.Add ("Andete");
		names.Add ("Verinas");
		names.Add ("Keltin");
		names.Add ("JantellL");
		names.Add ("Uadeni");
		names.Add ("Caranoho");
		names.Add ("ntieir");
		names.Add ("(julaisana)");
		names.Add ("Foril Ley");
		names.Add ("WOONE");
		names.Add ("mastodont");
		names.Add ("dearisert");
		names.Add ("ungest");
		names.Add ("NutriCom");
		names.Add ("-endofeli-");
		names.Add ("WATUT");
		names.Add ("rasho");
		names.Add ("[indis]");
		names.Add ("or)(te");
		names.Add ("fashof");
		names.Add ("rarissain");
		names.Add ("ilinda_good");
		names.Add ("-DE-marko");
		names.Add ("poloUmniy");
		names.Add ("OpperO");
		names.Add ("olezha");
		names.Add ("pyatochka");
		names.Add ("tuta01");
		names.Add ("kofeman");
		names.Add ("maFFin");
		names.Add ("Boobsa");
		names.Add ("Morozko");
		names.Add ("CardMaster");
		names.Add ("tonak");
		names.Add ("cosmo_boy");
		names.Add ("[bigboss]");
		names.Add ("nonnon");
		names.Add ("afftoMoto");
		names.Add ("Lucas");
		names.Add ("NuclearWinter");
		names.Add ("KillKillKill");
		names.Add ("Nadella");
		names.Add ("LevelUP");
		names.Add ("RastaMan");
		names.Add ("badBobbi");
		names.Add ("key_master");
		names.Add ("||KUKKA||");
		names.Add ("realcool");
		names.Add ("Space_loveR");
		names.Add ("Jekky Jeck");
		names.Add ("need_feed");
		names.Add ("nabalkon");
		names.Add ("kvas_taras");
		names.Add ("pokurilka");
		names.Add ("kartoFFan");
		names.Add ("myName");
		names.Add ("mavpa");
		names.Add ("Тёмка:)");
		names.Add ("Phonelove");
		names.Add ("allwaysUp");
		names.Add ("milkyway");
		names.Add ("OneManArmy");
		names.Add ("tatoti");
		names.Add ("babosik");
		names.Add ("ddMac");
		names.Add ("onTHEphone");
		names.Add ("player000");
		names.Add ("MoKKo");
		names.Add ("makaka");
		names.Add ("Plumber");
		names.Add ("paravozik");
		names.Add ("FeelThePower");
		names.Add (":BOT:");



		// namesCopy is a copy: the names taken from it stay in names.
		namesCopy = new List<string>(names);
	}

	/// <summary>
	/// Declared below Awake, but field initializers run when the component is created, so both
	/// lists exist before Awake fills them.
	/// </summary>
	public List<string> names = new List<string>();
	/// <summary>
	/// Holds an empty list until Awake replaces it with a copy of names.
	/// </summary>
	public List<string> namesCopy = new List<string>();

	/// <summary>
	/// Allocates a new list instead of re-adding entries, so any reference kept to the old
	/// namesCopy still sees the shortened list.
	/// </summary>
	public void restoreNames() {
		// A fresh copy of names, with the removed entries back.
		namesCopy = new List<string>(names);
	}
	
}
