/*
 * Defines the character animation states and two GUID string tables, and exposes a lookup from a
 * character and a state to an animation GUID string.
 */
using HDAvatarEditer;

namespace PlayerShellPlugin.Scripts.Widget.ModelUIs
{
	public static class CharacterAnimationList
	{
		/// <summary>
		/// Values 0–7 are also parsed from button names in CharacterControlPanel, so renumbering
		/// changes which button maps to which state.
		/// </summary>
		public enum CharactAnimationState
		{
			IdleNormal = 0,	//空闲状态
			Appear = 1,		//出场
			Leave=2,		//退场
			Speek=3,		//演讲
			IdleGreet=4,	//空闲欢迎
			Declaim=5,		//演讲
			ShowRight=6,	//指右侧
			Encourage=7,	//鼓掌
		}

		#region AnimationGuids
		
		/// <summary>
		/// Each table has eight entries, matching the enum's member count; in this table the second
		/// and fifth entries are the same string.
		/// </summary>
		private static readonly string[] MainAnimationGuids = new string[]
		{
			"e6f3dea6-c3f2-424d-9151-c571e4c15b16",
			"4203dc7a-dbf2-4323-b617-06045eeac164",
			"d2a36ead-643c-420a-a196-7131b6fb0027",
			"dd2e1e9b-d7d3-4df9-b05d-2b4f7dfd7163",
			"4203dc7a-dbf2-4323-b617-06045eeac164",
			"dc3dc94e-41fa-485b-b5e5-71f43d995cdb",
			"e8f55f93-22f5-4913-a255-5f5ef8c67388",
			"6d92ecbe-f58d-43be-827d-0f83972daa20",
		};

		private static readonly string[] WomanAnimationGuids = new string[]
		{
			"4d10de29-ed5c-495d-a4e3-abdb2e1cb715",
			"a7e5b0ea-a3bb-4411-b8ef-dca7d93a73a6",
			"d21ba105-3993-4b7c-bdd6-76df1f223f07",
			"e1703cf6-cc28-4f48-8646-9e09763cef33",
			"bd384eb2-8e94-4229-be17-adb420324f68",
			"b4ff8647-80f5-4d2c-baaa-252c30f4f225",
			"09ff91c2-0b63-4c05-998b-71d43e8d21a6",
			"e157b587-163d-4252-8ce3-cc55f2c453de",
		};

		#endregion
		
		public static string GetAnimationGuid(Character character, CharactAnimationState state)
		{
			return "";
		}
	}
}
