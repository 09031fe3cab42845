// 엑자일 스토리 테이블 정보
public class ECStoryInfo
{
	public int index = 0;
	public int next_index = 0;
	/// <summary>
	/// True only when the row's column holds exactly 2. Any other number gives false.
	/// </summary>
	public bool isRight = false;

	public string main_tex; // 주인공 이미지 
	public int main_pos = 0;
	public int main_name = 0;

	public string sub_tex; // 상대 이미지 
	public int sub_pos = 0;

	public int fixed_text_id = 0;
	public int[] gender_text_id = new int[Constant.mMaxGenderType];
}
