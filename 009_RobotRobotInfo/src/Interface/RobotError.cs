namespace Robot.RobotInfo.Interface
{
    public enum RobotError
    {
        /// <summary>
        /// 출력 영역 오버 등의 이상 없음
        /// </summary>
        no_error = 0x00,
        /// <summary>
        /// Reported when the target is outside the arm's reach, which shows up as a NaN angle.
        /// </summary>
        out_range,// 출력영역 오버
        /// <summary>
        /// Reported for targets near the base axis, or for a nearly straight elbow during
        /// interpolated moves.
        /// </summary>
        singularity_region, // 특이점

        //ABS
        notpreset = 0x11,//원점 미설정
        init_pos = 0x27, //로봇 위치가 초기위치 상태가 아님 (로봇 초기화)

        //축별 한계치
        ax_out_of_range_ax1 = 70, // 1축 가동범위 오버     
        /// <summary>
        /// These values run on consecutively from 70, so ax2 is 71, ax3 is 72, and so on. Inserting
        /// a member would renumber the rest.
        /// </summary>
        ax_out_of_range_ax2,// 2축 가동범위 오버
        ax_out_of_range_ax3,// 3축 가동범위 오버
        ax_out_of_range_ax4,// 4축 가동범위 오버
        ax_out_of_range_ax5,// 5축 가동범위 오버
        ax_out_of_range_ax6,// 6축 가동범위 오버
        ax_out_of_range_e1, // 7축 가동범위 오버
        ax_out_of_range_e2, // 8축 가동범위 오버
                            //해당축 메카니컬 스토퍼 위치

        ax_mech_stopper_ax1 = 200,	//1축 메카니컬 스토퍼 위치
        ax_mech_stopper_ax2 = 201,	//2축 메카니컬 스토퍼 위치
        ax_mech_stopper_ax3 = 202,	//3축 메카니컬 스토퍼 위치
        ax_mech_stopper_ax4 = 203,	//4축 메카니컬 스토퍼 위치
        ax_mech_stopper_ax5 = 204,	//5축 메카니컬 스토퍼 위치
        ax_mech_stopper_ax6 = 205,	//6축 메카니컬 스토퍼 위치
    }
}
