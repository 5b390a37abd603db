/*
 * Groups levels sold together under one shop id, collecting LevelInformation instances as they
 * register themselves and loading the pack's shop image from Resources on first use. The bought
 * flag stays false until updateBought recomputes it from ShopHandler counts and the daily
 * challenge rank.
 */
using System.Collections;
using UnityEngine;
public class LevelPack{

		private string name;
		private bool bought;
		private const string storagePrefix="lp_";
		private string shopId;
		private Sprite shopImageCache;

		private ArrayList levelInformations=new ArrayList();
	
		public LevelPack (string name, string shopId)
		{
				this.name = name;
				this.shopId = shopId;
				this.bought=false;
		}
	
		public Sprite getShopImage(){
				// The sprite is built once and reused; a missing texture is logged before
				// Sprite.Create is called with it.
				if(shopImageCache==null){
						var texture=(Texture2D)UnityEngine.Resources.Load("LevelPack/"+shopId);
						if(texture==null){
								Debug.LogError("Did not find an image for: LevelPack/"+shopId);
						}
						shopImageCache=Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0.5f));
				}
				return shopImageCache;
		}
		public void updateBought(){
				// The tutorial pack, or a pledge count of five or more, counts as bought.
				if(this.shopId=="level_pack_tutorial"||
						ShopHandler.getNum("STORAGE_PLEDGE")>=5){
						this.bought=true;
				} else {
					// Otherwise the pack needs a positive count for its own shop id or a daily
					// challenge rank of 1.
					this.bought=ShopHandler.getNum(this.getShopId())>0||DailyChallenegeHandler.getRankAchieved()==1;
				}
		}
	
		public string getShopId(){
				return this.shopId;
		}
		public string getName ()
		{
				return this.name;
		}
	
		public void addLevelInformation(LevelInformation levelInformation){
				this.levelInformations.Add (levelInformation);
		}
	
		public LevelInformation[] getLevelInformations(){
				// Returns a new array in insertion order, so changing the array does not change
				// the pack's list.
				return (LevelInformation[]) levelInformations.ToArray(typeof(LevelInformation));
		}
	
		public bool isBought ()
		{
				return bought;
		}
	
		public int getNumberOfLevels(){
			return levelInformations.Count;
		}
}
