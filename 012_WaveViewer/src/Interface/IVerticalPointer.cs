using System.Drawing;

namespace WaveViewer.Interface
{
    /// <summary>
    /// 수직 방향의 포인터를 그리는 컨트롤에 대한 인터페이스
    /// </summary>
    internal interface IVerticalPointer
	{
		/// <summary>
		/// Z Order
		/// </summary>
		int ZOrder { get; }
		/// <summary>
		/// 너비를 계산하는 함수
		/// </summary>
		/// <param name="g"></param>
		void CalcWidth(Graphics g);
		/// <summary>
		/// 너비
		/// </summary>
		int Width { get; }
		/// <summary>
		/// 부모 컨트롤의 너비를 설정하는 함수
		/// </summary>
		/// <param name="width"></param>
		void SetParentWidth(int width);
		/// <summary>
		/// 부모 컨트롤의 높이를 설치하는 함수
		/// </summary>
		/// <param name="height"></param>
		void SetParentHeight(int height);
		/// <summary>
		/// 커서 표시를 위한 폰트를 변경하는 함수
		/// </summary>
		/// <param name="font"></param>
		void ChangeFont(Font font);
		/// <summary>
		/// 관련 애리어에 마우스 버튼을 누르는 이벤트를 전달한다.
		/// </summary>
		/// <returns>마우스를 누르는 이벤트를 처리한 후에는 True를 반환한다.</returns>
		bool MouseDown();
		/// <summary>
		/// 마우스 버튼이 눌린 상태가 풀린 것을 관련 애리어에 전달한다.
		/// </summary>
		void MouseUp();
		/// <summary>
		/// 관련 애리어에 마우스 이동 이벤트를 전달한다.
		/// </summary>
		/// <param name="mousePoint">마우스의 현재 위치</param>
		/// <returns>마우스를 누르는 이벤트를 처리한 후에는 True를 반환한다.</returns>
		bool MouseMove(Point mousePoint);
		/// <summary>
		/// 관련 애리어를 그리라는 요청을 전달한다.
		/// </summary>
		/// <param name="g"></param>
		void Draw(Graphics g);
		/// <summary>
		/// 부모 컨트롤의 왼쪽과 위의 위치값을 설정하는 함수
		/// </summary>
		/// <param name="left"></param>
		/// <param name="top"></param>
		void SetParentLocation(int left, int top);
		/// <summary>
		/// 마우스 클릭 이벤트
		/// </summary>
		/// <param name="mousePoint"></param>
		void MouseClick(Point mousePoint);
		/// <summary>
		/// 영역 선택 이벤트
		/// </summary>
		/// <param name="rectangle"></param>
		void SelectArea(Rectangle rectangle);
	}
}
