/// <summary>
/// Remembers across scene loads how the last race was started, so the menu can repeat it after
/// queue-again. Each start method calls reset first, so one mode is recorded. onMenuStart replays
/// that mode through the LevelChooserHandler only if queueAgainUsed was called, and otherwise
/// clears everything.
/// </summary>
public class QueueAgainStorage{

		private static bool wasRandomButtonStart=false;
		private static bool wasQuickJoinButtonStart=false;
		private static LevelInformation levelInformation;
		/// <summary>
		/// reset leaves this unchanged; it is only read together with levelInformation, which reset
		/// does clear.
		/// </summary>
		private static bool localGame;
		private static bool queueAgainUsedVar=false;

		public static void reset(){
				wasRandomButtonStart=false;
				wasQuickJoinButtonStart=false;
				levelInformation=null;
				queueAgainUsedVar=false;
		}

		public static void queueAgainUsed(){
				queueAgainUsedVar=true;
		}
	
		public static void randomButtonStart(){
				reset();
				wasRandomButtonStart=true;
		}
	
		public static void quickJoinButtonStart(){
				reset();
				wasQuickJoinButtonStart=true;
		}
		
		public static void gameButtonStart(LevelInformation levelInformation, bool localGame){
			reset();
			QueueAgainStorage.levelInformation=levelInformation;
			QueueAgainStorage.localGame=localGame;
		}
		
		public static void onMenuStart(LevelChooserHandler levelChooserHandler){
				if(queueAgainUsedVar){
						if(wasRandomButtonStart){
								levelChooserHandler.randomRaceTouched();
						}else if(wasQuickJoinButtonStart){
								levelChooserHandler.quickJoinTouched();
						} else if(levelInformation!=null){ 
								// levelTapped receives the negation of localGame.
								levelChooserHandler.levelTapped(levelInformation,!localGame);
						}
				} else {
						reset();
				}
		}
}
