/*
 * Names the game's global variable IDs inside AC's partial GlobalVariables class.
 */
namespace AC
{
	public partial class GlobalVariables
	{
		/** このゲームのグローバル変数ID(AC/VariablesManager のデータと同じ番号) */
		public enum General
		{
			ToDo完了 = 2,
			検証表示 = 3,
			Debate番号 = 4,
			完成フラグ = 9,
			Tutorialセンスオン = 11,
			オンライン捜査 = 13,
			センス = 14,
			携帯解禁 = 15,
			センス矢印 = 18,
			オンライン捜査矢印 = 20,
		}
	}
}
