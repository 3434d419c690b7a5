using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Valsara.lang;
using valsara.common;

public class dataManager : MonoBehaviour{
	public status_item itemState;
	public status_itemFor2 itemStateFor2;
	public status_interior interiorState;
	public status_chara charaState;
	public chara_spriteData charaSprite;
	public defaultCharaPlaySprite defaultCharaPlaySprite;
	public charaPlayInterirorScript interiorCharaPlaySprite;
	public status_food foodState;
	public osumousan_main mainStory;
	public osumousan_main subStory;
	public status_level levelState;
	[HideInInspector] public saveData saveObj;
	[HideInInspector] public systemData systemSaveObj;
	public bool isResetSaveData;
	public GameObject completeObjWrap;
	public static readonly Dictionary<int, string> resoucePath = new Dictionary<int, string> {
		{(int)contentsType.story,"story"},
		{(int)contentsType.subStory,"story"},
		{(int)contentsType.chara,"chara"},
		{(int)contentsType.food,"food"},
		{(int)contentsType.item,"item"},
		{(int)contentsType.item2,"item2"},
		{(int)contentsType.level,"level"},
		{(int)contentsType.chikuwa,"chikuwa"},
		{(int)contentsType.omochi,"omochi"},
		{(int)contentsType.flyer,"flyer"},
		{(int)contentsType.interior,"interior"},
		{(int)contentsType.other,"other"}
	};

	#region シェアチャラのセリフ
	public string[] shareCharaTxt;
	#endregion

	#region インスタンス
	StringBuilder sb = new StringBuilder();

	//ストーリーを読み込み用のインスタンス
	langResoucesLoader<osumousan_main> mainStoryLoader = new langResoucesLoader<osumousan_main>(string.Format("{0}/main",resoucePath[(int)contentsType.story]));
	langResoucesLoader<osumousan_main> subStoryLoader = new langResoucesLoader<osumousan_main>(string.Format("{0}/sub",resoucePath[(int)contentsType.story]));
	langResoucesLoader<status_item> itemStateLoader = new langResoucesLoader<status_item>(resoucePath[(int)contentsType.item]);
	langResoucesLoader<status_itemFor2> itemState2Loader = new langResoucesLoader<status_itemFor2>(resoucePath[(int)contentsType.item2]);
	langResoucesLoader<status_interior> interiorStateLoader = new langResoucesLoader<status_interior>(resoucePath[(int)contentsType.interior]);
	langResoucesLoader<status_chara> charaStateLoader = new langResoucesLoader<status_chara>(resoucePath[(int)contentsType.chara]);
	langResoucesLoader<status_food> foodStateLoader = new langResoucesLoader<status_food>(resoucePath[(int)contentsType.food]);
	langStringAryLoader charaShareLoader = new langStringAryLoader(new langMeta[]{new langMeta(96),new langMeta(97)});
	#endregion

	public static dataManager instance {
		get;
		private set;
	}
	public bool isFirstAcessApp {
		get;
		private set;
	}
	public bool isNewVersion {
		get;
		private set;
	}
	public static readonly string versionNamePrfx = "app_version";
	void Awake(){
		if(instance == null){
			instance = this;
		}else if(instance != this){
			Destroy(gameObject);
			return;
		}

		mainStoryLoader.OnChangeLanguage(()=>{mainStory = mainStoryLoader.load();});
		subStoryLoader.OnChangeLanguage(()=>{subStory = subStoryLoader.load();});
		itemStateLoader.OnChangeLanguage(()=>{itemState = itemStateLoader.load();});
		itemState2Loader.OnChangeLanguage(()=>{itemStateFor2 = itemState2Loader.load();});
		interiorStateLoader.OnChangeLanguage(()=>{interiorState = interiorStateLoader.load();});
		charaStateLoader.OnChangeLanguage(()=>{charaState = charaStateLoader.load();});
		foodStateLoader.OnChangeLanguage(()=>{foodState = foodStateLoader.load();});
		charaShareLoader.OnChangeLanguage(()=>{shareCharaTxt = charaShareLoader.load();});

		saveObj = load<saveData>();
		systemSaveObj = load<systemData>();
		isFirstAcessApp = setUpdefaultSaveData();

		isNewVersion = false;
		if((!PlayerPrefs.HasKey(versionNamePrfx) && !isFirstAcessApp) ||
			(PlayerPrefs.HasKey(versionNamePrfx) && PlayerPrefs.GetString(versionNamePrfx) != Application.version)){
			isNewVersion = true;
		}
		PlayerPrefs.SetString(versionNamePrfx,Application.version);
		if(isNewVersion){
			valsara.updateManager.instance.update_firstFixed();
		}

		StartCoroutine(autoSave());
		//前バージョンでミスってセーブをし手まっていたやつの修正コード
		foreach(KeyValuePair<int,bool> x in saveObj.hasItem){
			if(x.Value == true)continue;
			if(saveObj.itemSituation[x.Key] != itemSituation.SET)continue;
			if(!saveObj.hasItemPos.ContainsValue(x.Key)){
				saveObj.itemSituation[x.Key] = itemSituation.DISABLE;
			}
		}

		//レベルが上がっていなくてレベルアップ画面がでてしまうバグを修正
		if(saveObj.levelAryIndex.Count == 0 || saveObj.levelGoalCount.Count == 0){
			if(saveObj.nowLevel != levelState.param[levelState.param.Count-1].level){
				saveObj.levelAryIndex.Clear();
				saveObj.levelGoalCount.Clear();
				for(int i = 0 ; i < levelState.param.Count ; i++){
					if(levelState.param[i].level > saveObj.nowLevel){
						if(levelState.param[i].goal == levelDataGoal.complete){
							saveObj.levelAryIndex[(int)levelDataGoal.complete] = i; 
							break;
						}else{
							int count = 0;
							switch(levelState.param[i].goal){
							case levelDataGoal.table:
								count = saveObj.tableCount;
								break;
							case levelDataGoal.reaChara:
								count = saveObj.hasChara.Count-1;
								break;
							}
							saveObj.levelGoalCount[(int)levelState.param[i].goal] = count;
							saveObj.levelAryIndex[(int)levelState.param[i].goal] = i;
						}
					}
				}
			}
		}
	}

	//初期データの作成
	//saveDataと随分違う初期状態のいくつかの変更
	public bool setUpdefaultSaveData(){
		//テーブルを基準に、一度も起動した事がないデータならこのメソッドを入れるっていう想定で作ってあります
		if(saveObj.tableCount == 0){
			isFirstAcessApp = true;
			//最初のテーブルだけセットしといて
			saveObj.tableCount = 1;
			saveObj.hasFood[0] = false;
			saveObj.foodSituation[0] = itemSituation.DISABLE;

			saveObj.hasItemFor2[0] = false;
			saveObj.itemSituationFor2[0] = itemSituation.DISABLE;
			//初期テーブルをセットしておくよ
			var	x2 = itemStateFor2.param.First(x => x.type == 2 && x.count == 1);//とりあえず最初に見つかったテーブルをセットしておきます
			saveObj.hasItemFor2[x2.sprite] = false;
			saveObj.itemSituationFor2[x2.sprite] = itemSituation.SET;
			saveObj.roomSpriteName = x2.spriteImg;

			saveObj.hasStory[0] = true;//初期ポジションなので

			saveObj.buyFlyerCount = 3;


			//最初起動時のキャラをセット
			saveObj.hasChara[charaState.param[0].sprite] = true;

			//シェアキャラのみ解放
			for(int i = 0 ; i < shareCharaTxt.Length; i++){
				saveObj.endShareChara[charaState.param[i].sprite] = false;
				saveObj.mangaIndex.Add(i);
			}
			saveObj.mangaIndex.Shuffle();

			//今できるポジションに初期キャラを加えとく
			saveObj.setPositionCanDoCharaID.Add(charaState.param[0].sprite);

			return true;
		}

		return false;
	}

	//サウンドコンフィグとかも初期化したいんだぜ？
	public void resetSaveData(){
		saveMsgPack.clearData<saveData>();
		saveMsgPack.clearData<systemData>();
		saveObj = load<saveData>();
		systemSaveObj = load<systemData>();
	}

	//プレハブを
	public GameObject loadPrefab(contentsType type , string name){
		sb.Length = 0;
		sb.Append(resoucePath[(int)type]);
		sb.Append("/");
		sb.Append(name);
		GameObject obj = Resources.Load<GameObject>(sb.ToString());
		if(obj == null){
			Debug.LogError(name + "ってPrefabはないよ");
		}
		return obj;
	}

	//スプライトを
	public Sprite loadSprite(contentsType type , string name){
		if(type == contentsType.chara){
			var splitName = name.Split('_');
			var x = int.Parse(splitName[0]);
			if(x == 1){    //キャラだった・・・(瀬井君だけリソース持ってるので・・・)
				switch(name){
					case "01_01_01" :return fieldSean.instance.defaultCharaIdle[0];
					case "01_01_02" :return fieldSean.instance.defaultCharaIdle[1];
					case "01_01_03" :return fieldSean.instance.defaultCharaIdle[2];
					case "01_01_04" :return fieldSean.instance.defaultCharaIdle[3];
					case "01_02_01" :return fieldSean.instance.defaultCharaWalk[0];
					case "01_02_02" :return fieldSean.instance.defaultCharaWalk[1];
					case "01_03_01" :return fieldSean.instance.defaultCharaWalkBack[0];
					case "01_03_02" :return fieldSean.instance.defaultCharaWalkBack[1];
					case "01_04_01" :return fieldSean.instance.defaultCharaEat[0];
				}
			}else{
				//その他のキャラ
				var scrObj = loadScriptableObject<valsara.inDirectoryCreateScriptable.sprite_inDirectoryCreateScriptable>(contentsType.chara,splitName[0]);
				return scrObj.sprites.First(x2=>name == x2.name);
			}
		}else if(type == contentsType.food){
			if(name == "food_01_1")return fieldSean.instance.levelPanelSprite[0];
		}else if(type == contentsType.item){
			if(name == "allItem_01")return fieldSean.instance.levelPanelSprite[2];
		}
		sb.Length = 0;
		sb.Append(resoucePath[(int)type]);
		sb.Append("/");
		sb.Append(name);
		Sprite sprite = Resources.Load<Sprite>(sb.ToString());
		if(sprite == null){
			Debug.LogError(name + "って画像はないよ");
		}
		return sprite;
	}


	//スプライトを
	public Sprite[] loadSprites(contentsType type , string[] name){
		Sprite[] spriteArray = new Sprite[name.Length];
		//キャラだった・・・(瀬井君だけリソース持ってるので・・・)
		if(type == contentsType.chara){
			var splitName = name[0].Split('_');
			var x1 = int.Parse(splitName[0]);
			var x2 = int.Parse(splitName[1]);
			if((x1 == 1 && x2 > 4) || x1 > 1){
				sb.Length = 0;
				if(splitName[0] == "01"){
					sb.Append("defaultCharaPlay");
					sb.Append("/");
					sb.Append(splitName[0]);
					sb.Append("_");
					sb.Append(splitName[1]);
				}else{
					sb.Append(splitName[0]);
				}
				var scrObj = loadScriptableObject<valsara.inDirectoryCreateScriptable.sprite_inDirectoryCreateScriptable>(contentsType.chara,sb.ToString());
				spriteArray = scrObj.sprites.Where(x=>name.Any(y=>y == x.name)).ToArray();
			}
		}
		if(spriteArray[0] == null){
			for(int i = 0 ; i < spriteArray.Length ; i++){
				spriteArray[i] = loadSprite(type , name[i]);
			}
		}
		return spriteArray;
	}

	//ScriptableObjectを
	public T loadScriptableObject<T>(contentsType type , string name) where T : UnityEngine.Object{
		sb.Length = 0;
		sb.Append(resoucePath[(int)type]);
		sb.Append("/");
		sb.Append(name);
		return Resources.Load<T>(sb.ToString());
	}
	//スライスしたスプライトを
	public Sprite[] loadSliceSprite(contentsType type ,string name){
		Sprite[] loadedObjects = Resources.LoadAll<Sprite>(resoucePath[(int)type] + "/" + name);
		if(loadedObjects == null || loadedObjects.Length == 0){
			Debug.LogError(name + "って画像はないよ");
		}
		return loadedObjects;
	}

	//コンプリートおめ画面を少たってから表示
	public IEnumerator LoadCompleteObject(){
		yield return new WaitForSeconds(5);
		yesNobox.instance.setText_autoCentering(nekoLangs.COMPLETE_MSG.load(),nekoLangs.COMMON_CLOSE.load(),null);
		yesNobox.instance.setActive(true);
	}

	//リソースをアンロードするよ
	public void unloadSprite(){
		Resources.UnloadUnusedAssets();
	}

	void OnApplicationPause(bool isPause){
		if(isPause == true)save();
	}

	//うまく閉じたとき、CSVを書き換えたとき、テストプレイして終了した時に呼び出して下さい
	public void save(){
		saveMsgPack.save<saveData>(saveObj);
	}
	//サウンド設定などの情報をセーブする場合
	public void saveSystemData(){
		saveMsgPack.save<systemData>(systemSaveObj);
	}

	//一定間隔でセーブ
	IEnumerator autoSave(){
		while(true){
			yield return new WaitForSeconds(3);
			save();
		}
	}

	T load<T>() where T : new(){
	 	if(saveMsgPack.hasFile<T>()==false){
			return new T();
		}
		return saveMsgPack.load<T>();
	}

	public void checkLevelUp(levelDataGoal type, int count , bool isAdd = true){
		int key = (int)type;
		if(!saveObj.levelGoalCount.ContainsKey(key))return;
		//今からチェック
		int index = saveObj.levelAryIndex[key];
		if(saveObj.levelGoalCount[key] < levelState.param[index].count){
			//itemSetしていない時はisAdd = trueで入る。 setしているときは数値をセットする。
			if(isAdd){
				saveObj.levelGoalCount[key]+=count;
			}else{
				saveObj.levelGoalCount[key] = count;
			}
			var isGoal = false;
			//達成したかどうか
			if(saveObj.levelGoalCount[key] >= levelState.param[index].count){
				//達成．．
				comvertToContentsTypeAndAddItemData(levelState.param[index].release[0], levelState.param[index].release_count[0]);
				gameManager.instance.levelStateEvent.Invoke((levelState.param[index]).goal , index);
				//ここからレベル全部クリアしたかどうかを１つずつ見ていく
				isGoal = true;
			}
			if(isGoal){
				//意味もなくboolを新しくinstance化してるのは配列のコピーになってしまい元の配列に影響しないため
				var isHasAchieved = new bool[saveObj.levelGoalCount.Count];
				int i = 0;
				foreach(var key1 in saveObj.levelGoalCount.Keys){
					if(saveObj.levelGoalCount[key1] >= levelState.param[saveObj.levelAryIndex[key1]].count){
						isHasAchieved[i] = true;
					}
					i++;
				}
				for(int i2 = 0 ; i2 < isHasAchieved.Length ; i2++ ){
					if(isHasAchieved[i2] == false)return; //ここで返した時点で１つでも達成してないので終わり
				}

				//レベルクリアするとここまできますよ。
				int curLevelIndex = saveObj.levelAryIndex[(int)levelDataGoal.complete];
				var isComplete = curLevelIndex == levelState.param.Count - 1;

				//resultを調べるよ
				levelUpState result = (isComplete == true)?levelUpState.complete:levelUpState.levelUp;

				//saveData変更が無いとケーソンされます
				saveObj.nowLevel = levelState.param[curLevelIndex].level;
				//クリアエナ要素を解除してやるよ
				for(int i3 = 0 ; i3 < levelState.param[curLevelIndex].release.Length ; i3++){
					if(levelState.param[curLevelIndex].release[i3] == levelDataGoal.empty)continue;
					comvertToContentsTypeAndAddItemData(levelState.param[curLevelIndex].release[i3], levelState.param[curLevelIndex].release_count[i3]);
				}

				gameManager.instance.levelUpEvent.Invoke(result,curLevelIndex);
				Analytics.levelUp(levelState.param[curLevelIndex].level);
				//saveDataを使うので呼ばないとだめ
				if(curLevelIndex == 3){
					gameManager.instance.tutorial(tutorialType.endTutorial, 0);
				}
				//なにがともあれ
				saveObj.levelGoalCount.Clear();
				saveObj.levelAryIndex.Clear();
				if(isComplete){
					StartCoroutine(LoadCompleteObject());
				}else{
					//次に行くレベルを４つセットしてやるよ
					for(int i4 = curLevelIndex+1 ; i4 < levelState.param.Count ; i4++){
						if(levelState.param[i4].goal == levelDataGoal.complete){
							saveObj.levelAryIndex[(int)levelDataGoal.complete] = i4; 
							break;
						}else{
							int count2 = 0;
							switch(levelState.param[i4].goal){
							case levelDataGoal.table:
								count2 = saveObj.tableCount;
								break;
							case levelDataGoal.reaChara:
								count2 = saveObj.hasChara.Count-1;
								break;
							}
							saveObj.levelGoalCount[(int)levelState.param[i4].goal] = count2;
							saveObj.levelAryIndex[(int)levelState.param[i4].goal] = i4;
						}
					}
				}
			}
		}
	}


	public void comvertToContentsTypeAndAddItemData(levelDataGoal type, int contentID){
		contentsType key = contentsType.empty;
		switch(type){
		case levelDataGoal.item: key = contentsType.item; break;
		case levelDataGoal.food: key = contentsType.food; break;
		case levelDataGoal.table:
		case levelDataGoal.field:
		case levelDataGoal.room: key = contentsType.item2; break; 
		case levelDataGoal.story: key = contentsType.story; break; 
		case levelDataGoal.subStory: key = contentsType.subStory; break; 
		case levelDataGoal.money: key = contentsType.money; break; 
		case levelDataGoal.interior: key = contentsType.interior; break; 

		default:
			Debug.LogError("このcontentsTypeがなくてセーブできないよ");
			break;
		}
		if(key != contentsType.empty)addItemData(key , contentID);
	}

	public bool addItemData(contentsType newType,int contentID){
		string levelGoalStr = string.Empty;
		string levelGoalDispParam = string.Empty;
		bool isNew = false;
		switch(newType){
		case contentsType.chara:
			if(!saveObj.hasChara.ContainsKey(contentID)){
				saveObj.hasChara[contentID] = true;
				isNew = true;
				levelGoalStr = levelDataGoal.chara.ToString();
				levelGoalDispParam = charaState.param[contentID].name;
			}
			break;
		case contentsType.item:
			if(!saveObj.hasItem.ContainsKey(contentID)){
				saveObj.hasItem[contentID] = true;
				saveObj.itemSituation[contentID] = itemSituation.SALE;
				isNew = true;
				levelGoalStr = levelDataGoal.item.ToString();
				levelGoalDispParam = itemState.param[contentID].name;
				checkHasAllItem();
			}
			break;
		case contentsType.item2:
			if(!saveObj.hasItemFor2.ContainsKey(contentID)){
				saveObj.hasItemFor2[contentID] = true;
				saveObj.itemSituationFor2[contentID] = itemSituation.SALE;
				isNew = true;

				switch(itemStateFor2.param[contentID].type){
				case 1: levelGoalStr = levelDataGoal.table.ToString(); break;
				case 2: levelGoalStr = levelDataGoal.room.ToString(); break;
				case 3: levelGoalStr = levelDataGoal.field.ToString(); break;
				}
				levelGoalDispParam = itemStateFor2.param[contentID].name;
				checkHasAllItem();
			}
			break;
		case contentsType.interior:
			if(!saveObj.hasInterior.ContainsKey(contentID)){
				saveObj.hasInterior[contentID] = true;
				saveObj.interiorSituation[contentID] = itemSituation.SALE;
				isNew = true;
				levelGoalDispParam = interiorState.param[contentID].name;
				checkHasAllItem();
			}
			break;
		case contentsType.food:
			if(!saveObj.hasFood.ContainsKey(contentID)){
				saveObj.hasFood[contentID] = true;
				saveObj.foodSituation[contentID] = itemSituation.SALE;
				isNew = true;
				levelGoalStr = levelDataGoal.food.ToString();
				levelGoalDispParam = foodState.param[contentID].name;
				checkHasAllItem();
			}
			break;
		case contentsType.story:
			if(!saveObj.hasStory.ContainsKey(contentID)){
				saveObj.hasStory[contentID] = true;
				isNew = true;
				levelGoalStr = levelDataGoal.story.ToString();
				levelGoalDispParam = (contentID+1).ToString();
			}
			//シェア有料ストーリー(2話以降のストーリーをみれるようにします)
			if(contentID == gameManager.instance.sharaServiceSecondStoryID && saveObj.showSecondStoryBtn == true){
				gameManager.instance.uCanWatchSecondStoryBtn_neverShow();
			}
			break;
		case contentsType.subStory:
			if(!saveObj.hasSubStory.ContainsKey(contentID)){
				saveObj.hasSubStory[contentID] = true;
				isNew = true;
				levelGoalStr = levelDataGoal.subStory.ToString();
				levelGoalDispParam = (contentID+1).ToString();
			}
			break;
		case contentsType.money:
			gameManager.instance.addAndShowMoney(contentID, false);
			isNew = true;
			break;
		default:
			newType = contentsType.empty;
			Debug.LogError("このcontentsTypeがなくてセーブできないよ");
			break;
		}

		if(newType != contentsType.empty && newType != contentsType.money) {
			if(isNew == true)gameManager.instance.newEvent.Invoke(newType,contentID,isNew);
		}
		if(isNew && levelGoalStr != string.Empty){
			Analytics.unlockItem(levelGoalStr ,levelGoalDispParam);
		}
		return isNew;
	}


	#if UNITY_EDITOR
	//いらないキーが増えていないかのチェックのための関数。
	public void checkOverData(){
		var x = sb.AppendLine();
		//キャラ
		x.AppendLine("**** chara ****");
		foreach(var x1 in saveObj.hasChara){
			if(charaState.param.Any(y => y.id == x1.Key ))continue; //一致するのがあったってだけ。
			x.AppendLine("余計なキー:"+x1.Key);
		}
		//ストーリー
		x.AppendLine("**** story ****");
		foreach(var x1 in saveObj.hasStory){
			if(mainStory.dialog.Where(x2 => x2.event_id != 0).Any(y => y.event_id - 1 == x1.Key ))continue; //一致するのがあったってだけ。ここではー１しています。
			x.AppendLine("余計なキー:"+ ((x1.Key!=-1)?x1.Key.ToString("000"):x1.Key.ToString()));
		}
		//ごはん
		x.AppendLine("**** food ****");
		foreach(var x1 in saveObj.hasFood){
			if(foodState.param.Any(y => y.id == x1.Key ))continue; //一致するのがあったってだけ。
			x.AppendLine("余計なキー:"+x1.Key);
		}
		//アイテム
		x.AppendLine("**** item ****");
		foreach(var x1 in saveObj.hasItem){
			if(itemState.param.Any(y => y.id == x1.Key ))continue; //一致するのがあったってだけ。
			x.AppendLine("余計なキー:"+x1.Key);
		}
		//アイテム2
		x.AppendLine("**** item2 ****");
		foreach(var x1 in saveObj.hasItemFor2){
			if(itemStateFor2.param.Any(y => y.id == x1.Key ))continue; //一致するのがあったってだけ。
			x.AppendLine("余計なキー:"+x1.Key);
		}
		//内装
		x.AppendLine("**** interior ****");
		foreach(var x1 in saveObj.hasInterior){
			if(interiorState.param.Any(y => y.id == x1.Key ))continue; //一致するのがあったってだけ。
			x.AppendLine("余計なキー:"+x1.Key);
		}
		Debug.Log(x.ToString());
	}
	#endif

	void checkHasAllItem(){
		if(!saveObj.hasCompleteItems){ //アイテムすべてコンプリートしていたらずっとはいらないんだい
			if( saveObj.itemSituation.Count == itemState.param.Count &&
				saveObj.foodSituation.Count == foodState.param.Count &&
				saveObj.itemSituationFor2.Count == itemStateFor2.param.Count &&
				saveObj.interiorSituation.Count == interiorState.param.Count
			){
				saveObj.hasCompleteItems = true;
				//これはサベる。(ほかの場所みたいに保険かけないが)
				save();
			}
		}
	}

	//チケットフライヤーの課金IDが同じやつで購入及び付与をしていないか調べるよ
	public bool isHasKeyBuyFlyer(string id){
		for(int key = 0 ; key < saveObj.tsd.Count ; key++){
			if(saveObj.tsd[key] == id){
				return true;
			}
		}
		return false;
	}

	//チケットフライヤー用のキーの追加
	public void addKeyBuyFlyer(string id){
		//セーブ
		save();
		if(id == null)return;
		saveObj.tsd.Add(id);
	}
}
