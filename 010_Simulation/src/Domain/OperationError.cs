namespace Simulation.Domain
{
    /// <summary>
    /// 운영 에러
    /// </summary>
    public enum OperationError
    {
        /// <summary>
        /// Zero is the default value of this enum, so an uninitialized OperationError reads as no
        /// error.
        /// </summary>
        no_error = 0, 							// 에러 없음

        // 0~9
        out_range = 1,							// tcp 범위 이탈
        singularity_region = 2,					// tcp 좌표가 singularity 영역 내에 존재
        tcp_pos_limit = 3,						// tcp 의 위치 및 자세에 대한 위치 한계 설정 영역 이탈
        tcp_spd_limit = 4,						// TCP (Tool Center Point) 의 속도가 설정 값보다 큼
        tcp_disable_region0 = 5,				// TCP(Tool Center Point) 가  사용자 정의 배제영역 0에 위치할 때 발생
        tcp_disable_region1 = 6,				// TCP(Tool Center Point) 가  사용자 정의 배제영역 1에 위치할 때 발생
        tcp_disable_region2 = 7,				// TCP(Tool Center Point) 가  사용자 정의 배제영역 2에 위치할 때 발생
        tcp_disable_region3 = 8,				// TCP(Tool Center Point) 가  사용자 정의 배제영역 3에 위치할 때 발생
        tcp_disable_region4 = 9,				// TCP(Tool Center Point) 가  사용자 정의 배제영역 4에 위치할 때 발생

        // 10~19
        circular_radius_short = 10,				// Circular 이동시 입력된 반경 (R) 값이 너무 작아, 현재 위치를 지나가도록 원호를 만들 수 없음
        circular_targetpos_same_startpos = 11,	// 타켓 위치가 시작 위치와 같음
        circular_invaild_center_position = 12,	// Circular 중심점의 계산 결과 값이 실수형 허용 범위를 초과하여, 원호 계산을 할 수 없는 협태로, 입력되어 있을 때 발생.
        circular_distance_short = 13,			// Circular 이동시 직선 이동과 같은 결과가 발생할 경우(반경, 시작 위치, 끝 위치 입력 값이 잘못됨)
        arch_targetpos_same_startpos = 14,		// Arch 이동이 타겟 위치와 시작 위치가 같음
        arch_z_pos_high = 15,					// 호 모양 이동의 높이 위치가 로봇 작업 허용 범위를 초과함
        arch_a_b_sign_oppose = 16,				// Arch 이동시 a 와 b 의 부호가 반대일 때 발생 (b 는 항상 양수, a 는 음수)
        notpreset = 17,							// 호 모양 이동의 높이 위치 (주어진 a 와 b 에 따른 높이) 계산 결과 값이 실수형 허용 범위를 초과하여, 호 모양 이동을 할 수 없는 형태로, 입력되어 있을 때 발생.
        /// <summary>
        /// Code 19 is unused, so the circular and arch block ends here.
        /// </summary>
        homeoperation_notsetuserorigin = 18,    // 원점복귀 동작중 User Origin에 대한 적용 설정이 되어 있지 않을때 발생

        // 20~29
        ax_pos_limit_ax1 = 20,					// Axis 1 위치 리미트
        ax_pos_limit_ax2 = 21,					// Axis 2 위치 리미트
        ax_pos_limit_ax3 = 22,					// Axis 3 위치 리미트
        ax_pos_limit_ax4 = 23,					// Axis 4 위치 리미트
        ax_pos_limit_ax5 = 24,					// Axis 5 위치 리미트
        ax_pos_limit_ax6 = 25,					// Axis 6 위치 리미트
        ax_pos_limit_ax7 = 26,					// Axis 7 위치 리미트
        ax_pos_limit_ax8 = 27,					// Axis 8 위치 리미트

        // 30~39
        ax_spd_limit_ax1 = 30,					// Axis 1 의 속도가 설정 값보다 큼
        ax_spd_limit_ax2 = 31,					// Axis 2 의 속도가 설정 값보다 큼
        ax_spd_limit_ax3 = 32,					// Axis 3 의 속도가 설정 값보다 큼
        ax_spd_limit_ax4 = 33,					// Axis 4 의 속도가 설정 값보다 큼
        ax_spd_limit_ax5 = 34,					// Axis 5 의 속도가 설정 값보다 큼
        ax_spd_limit_ax6 = 35,					// Axis 6 의 속도가 설정 값보다 큼
        ax_spd_limit_e1 = 36,					// External Axis 1 의 속도가 설정 값보다 큼
        ax_spd_limit_e2 = 37,					// External Axis 2 의 속도가 설정 값보다 큼

        /// <summary>
        /// Code 39 lies between the speed-limit block (30 to 37) and the overload block (40 to 47),
        /// so it is not part of either per-axis range.
        /// </summary>
        init_pos = 39,							// 초기 위치

        // 40~49
        ax_over_load_ax1 = 40,					// Axis 1 Over Load Error
        ax_over_load_ax2 = 41,					// Axis 2 Over Load Error
        ax_over_load_ax3 = 42,					// Axis 3 Over Load Error
        ax_over_load_ax4 = 43,					// Axis 4 Over Load Error
        ax_over_load_ax5 = 44,					// Axis 5 Over Load Error
        ax_over_load_ax6 = 45,					// Axis 6 Over Load Error
        ax_over_load_e1 = 46,					// External Axis 1 Over Load Error
        ax_over_load_e2 = 47,					// External Axis 2 Over Load Error

        // 50~59
        ax_current_off_ax1 = 50,				// Axis 1 Current Off
        ax_current_off_ax2 = 51,				// Axis 2 Current Off
        ax_current_off_ax3 = 52,				// Axis 3 Current Off
        ax_current_off_ax4 = 53,				// Axis 4 Current Off
        ax_current_off_ax5 = 54,				// Axis 5 Current Off
        ax_current_off_ax6 = 55,				// Axis 6 Current Off
        ax_current_off_e1 = 56,					// External Axis 1 Current Off
        ax_current_off_e2 = 57,					// External Axis 2 Current Off

        // 60~69
        ax_driver_alarm_ax1 = 60,				// Axis 1 Driver Alarm
        ax_driver_alarm_ax2 = 61,				// Axis 2 Driver Alarm
        ax_driver_alarm_ax3 = 62,				// Axis 3 Driver Alarm
        ax_driver_alarm_ax4 = 63,				// Axis 4 Driver Alarm
        ax_driver_alarm_ax5 = 64,				// Axis 5 Driver Alarm
        ax_driver_alarm_ax6 = 65,				// Axis 6 Driver Alarm
        ax_driver_alarm_e1 = 66,				// External Axis 1 Driver Alarm
        ax_driver_alarm_e2 = 67,				// External Axis 2 Driver Alarm

        // 70~79
        ax_out_of_range_ax1 = 70,				// Axis 1 범위 이탈
        ax_out_of_range_ax2 = 71,				// Axis 2 범위 이탈
        ax_out_of_range_ax3 = 72,				// Axis 3 범위 이탈
        ax_out_of_range_ax4 = 73,				// Axis 4 범위 이탈
        ax_out_of_range_ax5 = 74,				// Axis 5 범위 이탈
        ax_out_of_range_ax6 = 75,				// Axis 6 범위 이탈
        ax_out_of_range_e1 = 76,				// External Axis 1 범위 이탈
        ax_out_of_range_e2 = 77,				// External Axis 2 범위 이탈

        // 80~89
        ax_communicationerror_ax1 = 80,			// Axis 1 통신 에러
        ax_communicationerror_ax2 = 81,			// Axis 2 통신 에러
        ax_communicationerror_ax3 = 82,			// Axis 3 통신 에러
        ax_communicationerror_ax4 = 83,			// Axis 4 통신 에러
        ax_communicationerror_ax5 = 84,			// Axis 5 통신 에러
        ax_communicationerror_ax6 = 85,			// Axis 6 통신 에러
        ax_communicationerror_e1 = 86,			// External Axis 1 통신 에러
        ax_communicationerror_e2 = 87,			// External Axis 2 통신 에러

        /// <summary>
        /// Radius-too-large sits at 90, outside the 10 to 19 circular block that holds
        /// radius-too-short at 10.
        /// </summary>
        circular_radius_over = 90,				// Circular 이동시 입력된 반경 (R) 값이 매우 커서, 원호 계산을 할 수 없는 상태로 입력되어 있을 때 발생

        /// <summary>
        /// Arch-height-too-low sits at 97, away from arch-height-too-high at 15.
        /// </summary>
        arch_z_pos_low = 97,					// 호 모양 이동의 높이 위치가 로봇 작업 허용 범위보다 낮음

        // 110~119
        referdd_ddposition_outofrange = 113,             // DD 전달 위치가 DD 동작 유효 좌표에서 벗어난 경우
        referdd_ddcameracoordinate_outofrange = 114,     // DD 카메라 좌표가 DD 카메라 등록 좌표 범위에서 벗어난 경우

        /// <summary>
        /// Mechanical stopper codes cover only axes 1 to 6 and have no external-axis entries. Their
        /// range starts at 200, well apart from the other blocks.
        /// </summary>
        ax_mech_stopper_ax1 = 200,  			// Axis 1 MechStopper 충돌
        ax_mech_stopper_ax2 = 201,				// Axis 2 MechStopper 충돌
        ax_mech_stopper_ax3 = 202,				// Axis 3 MechStopper 충돌
        ax_mech_stopper_ax4 = 203,				// Axis 4 MechStopper 충돌
        ax_mech_stopper_ax5 = 204,				// Axis 5 MechStopper 충돌
        ax_mech_stopper_ax6 = 205,				// Axis 6 MechStopper 충돌
    }
}
