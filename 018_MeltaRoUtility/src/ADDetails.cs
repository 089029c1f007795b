namespace MeltaRo.Utility
{
	/// <summary>
	/// 广告详细信息
	/// </summary>
	public class ADDetails
	{
		/// <summary>
		/// 广告ID
		/// </summary>
		public int ADID;
		/// <summary>
		/// 广告名称
		/// </summary>
		public string Name;
		/// <summary>
		/// 广告内容
		/// </summary>
		public string Content;
		/// <summary>
		/// 宽度
		/// </summary>
		public int ADWidth;
		/// <summary>
		/// 高度
		/// </summary>
		public int ADHight;
		/// <summary>
		/// 顶部位置
		/// </summary>
		public int ADTop;
		/// <summary>
		/// 左边位置
		/// </summary>
		public int ADLeft;
		/// <summary>
		/// 是否启用
		/// </summary>
		public bool IsOpen;
		/// <summary>
		/// 广告类型
		/// </summary>
		public int AdType;
	}
}
