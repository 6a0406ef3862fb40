/*
 * Keeps the current dance event, and addEvent turns each event into calls on other scene
 * singletons: effects, show-time moves, partner selection and team placement. It also holds public
 * flags, reached through sInstance, for show time and double-dance time. On kStart it logs
 * frame-rate and memory events, with the values bucketed by getFpsParam and getMemParam.
 */
using UnityEngine;

public class vpEventController : MonoBehaviour
{
	/// <summary>
	/// The event is stored before the switch, so even an event with no case becomes the current
	/// event.
	/// </summary>
	public vpEventType m_curEvent = vpEventType.kNone;
	public bool isInShowTime = false;
	/// <summary>
	/// Counts the kSelectedPartner events since the last kSelectedPartnerOver.
	/// </summary>
	public int m_appSelectedIndex = 0;
	public bool isInDoubleDanceTime = true;
	public static vpEventController sInstance = null;
	void Awake()
	{
		sInstance = this;
        // Double-dance time starts on in Awake, and kDoubleDanceCelebrate sets it on again.
        isInDoubleDanceTime = true;
		
	}
	
	public void addEvent( vpEventType type )
	{
		m_curEvent = type;
		switch( type )
		{
		case vpEventType.kReady:
			dgGameEffect.sInstance.ShowEventEffect( vpEventType.kReady );
			break;
		case vpEventType.kStart:
		    // The monitoring tips are hidden only if that controller exists.
		    if (dgDanceMonitoringContol.sInstance != null)
		    {
		        dgDanceMonitoringContol.sInstance.HideTips();
		    }
			
			// Performance is logged as the dance starts, with fps and memory given as ranges.
			PluginUtil.LogEvent("perf_fps",getFpsParam());
			PluginUtil.LogEvent("perf_mem",getMemParam());
			dgGameEffect.sInstance.ShowEventEffect( vpEventType.kStart );
			dgDanceParticleControl.sInstance.InitRomanticParticle();
            break;
		case vpEventType.kNormal:
			break;
		case vpEventType.kShowParticle:
			dgGameEffect.sInstance.ShowParticleForPlayer(1);
			break;
		case vpEventType.kSpecial:
			break;
		case vpEventType.kSpecialEnd:
			break;
		// kGameOver and KNewGameOver run the same steps: they show the game-over effect and set
		// the gesture manager to kNone, by both the field and SetvpGameType. They also end the
		// dance and remove the follow particles.
		case vpEventType.kGameOver:
			dgGameEffect.sInstance.ShowEventEffect( vpEventType.kGameOver );
            vpGestureManager.sInstance.gameType = vpGameType.kNone;
            vpGestureManager.sInstance.SetvpGameType( vpGameType.kNone );
			dgGameEffect.sInstance.EndDance();
			dgDanceParticleControl.sInstance.DestoryAllFollowParticle();
			break;
		case vpEventType.KNewGameOver:
			dgGameEffect.sInstance.ShowEventEffect( vpEventType.kGameOver );
            vpGestureManager.sInstance.gameType = vpGameType.kNone;
            vpGestureManager.sInstance.SetvpGameType( vpGameType.kNone );
			dgGameEffect.sInstance.EndDance();
			dgDanceParticleControl.sInstance.DestoryAllFollowParticle();
			break;
		case vpEventType.kBoyTime:
			// Boy and girl show time differ only in their effect and show point, 0 for boy and 1
			// for girl; kShowTimeOver clears both flags and ends the move.
			isInShowTime = true;
			dgDancerController.sInstance.m_IsShowTimeAction = true;
			dgGameEffect.sInstance.ShowEventEffect( vpEventType.kBoyTime );
			PlayerShowTime.sInstance.SetMoveToShowPoint(0);
			break;
		case vpEventType.kGirlTime:
			isInShowTime = true;
			dgDancerController.sInstance.m_IsShowTimeAction = true;
			dgGameEffect.sInstance.ShowEventEffect( vpEventType.kGirlTime );
			PlayerShowTime.sInstance.SetMoveToShowPoint(1);
			break;
		case vpEventType.kShowTimeOver:
			isInShowTime = false;
			dgDancerController.sInstance.m_IsShowTimeAction = false;
			PlayerShowTime.sInstance.ShowTimeOver();
			dgGameEffect.sInstance.ShowEventEffect( vpEventType.kShowTimeOver );
			break;
		case vpEventType.kRomanticTime:
			dgGameEffect.sInstance.ShowEventEffect( vpEventType.kRomanticTime );
			dgGameEffect.sInstance.ShowParitcle();
			break;
		
		case vpEventType.kRomanticTimeOver:
			dgGameEffect.sInstance.ShowEventEffect(vpEventType.kRomanticTimeOver);
            gsStanceMananger.sInstance.SetTeamMoveDancePoint(false);
			break;

		case vpEventType.kKissTime:
			dgGameEffect.sInstance.ShowEventEffect (vpEventType.kKissTime);
			break;


		case vpEventType.kPlayerShow1:
            // Player show events 1 to 6 map to indices 0 to 5, and the partner show events below
            // use the same mapping.
            AppointmentMove.sInstance.PlayerCenterShow(0);
			break;
		case vpEventType.kPlayerShow2:
            AppointmentMove.sInstance.PlayerCenterShow(1);
			break;
		case vpEventType.kPlayerShow3:
            AppointmentMove.sInstance.PlayerCenterShow(2);
			break;
		case vpEventType.kPlayerShow4:
            AppointmentMove.sInstance.PlayerCenterShow(3);
			break;
		case vpEventType.kPlayerShow5:
            AppointmentMove.sInstance.PlayerCenterShow(4);
			break;
		case vpEventType.kPlayerShow6:
             AppointmentMove.sInstance.PlayerCenterShow(5);
			break;

        case vpEventType.kPlayerShowOver:
             AppointmentMove.sInstance.PlayerShowOver();
            break;

        case vpEventType.kPlayerPartnerShow1:
            AppointmentMove.sInstance.PlayerPartnerShow(0);
			break;
		case vpEventType.kPlayerPartnerShow2:
            AppointmentMove.sInstance.PlayerPartnerShow(1);
			break;
		case vpEventType.kPlayerPartnerShow3:
            AppointmentMove.sInstance.PlayerPartnerShow(2);
			break;
		case vpEventType.kPlayerPartnerShow4:
            AppointmentMove.sInstance.PlayerPartnerShow(3);
			break;
		case vpEventType.kPlayerPartnerShow5:
            AppointmentMove.sInstance.PlayerPartnerShow(4);
			break;
		case vpEventType.kPlayerPartnerShow6:
            AppointmentMove.sInstance.PlayerPartnerShow(5);
			break;

        case vpEventType.kSelectedPartner:
            // Starting a selection clears the team list, opens the partner box and buttons, and
            // counts one more selection round.
            AppointmentDrawArrows.sInstance.ClearTeamList();
			
			AppointmentSelectedPartner.sInstance.m_isSelectingPart = true;
			AppointmentSelectedPartner.sInstance.InitBox();
			AppointmentSelectedPartner.sInstance.ShowPartnerButton();
			m_appSelectedIndex ++;
			break;
        case vpEventType.kSelectedPartnerOver:
            AppointmentDrawArrows.sInstance.ClearArrow();
			AppointmentSelectedPartner.sInstance.ClearSelecteRes();
			// Team points are built only if a selection started since the last end, so a lone end
			// event only clears the arrows and the results.
			if (m_appSelectedIndex > 0)
			{
				m_appSelectedIndex = 0;
				int successNumber = AppointmentDrawArrows.sInstance.GetSuccessNumber();
				gsStanceMananger.sInstance.CreateAppointmentTeamPoint(successNumber);
			}
			break;

		case vpEventType.kDoubleDanceCelebrate:
			isInDoubleDanceTime = true;
			AppointmentMove.sInstance.MoveToTeamDance();
			break;

		case vpEventType.kRmaticTimeAnimOpen:
			// Open turns the dancer round with true, and close does so with false.
			dgDancerController.sInstance.TurnRound(true);
			break;
		
		case vpEventType.kRmaticTimeAnimClose:
			dgDancerController.sInstance.TurnRound(false);
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Gets the mem param.
	/// </summary>
	/// <returns>The mem param.</returns>
	private string getMemParam(){
		string param = "mem=";
		uint mem = ProfileTool.GetMem ();
		// Buckets: 300 gives 'mem=250_400M', 400 or more gives 'mem=400_M', and below 150 gives
		// 'mem=0_150M'.
		if (mem >= 400) {
			param += "400_";
		} else if (mem >= 250 && mem < 400) {
			param += "250_400";
		} else if (mem >= 150 && mem < 250) {
			param += "150_250";
		} else {
			param += "0_150";
		}
		param += "M";
		return param;
	}
	
	
	/// <summary>
	/// Gets the fps param.
	/// </summary>
	/// <returns>The fps param.</returns>
	private string getFpsParam(){
		string param = "fps=";
		uint fps = DebugInfo.Fps;
		// Buckets are ten wide below 50: 45 gives 'fps=40_50', 50 or more gives 'fps=50_', and
		// under 10 gives 'fps=0_10'; no suffix is added.
		if (fps >= 50) {
			param += "50_";
		} else if (fps >= 40 && fps < 50) {
			param += "40_50";
		} else if (fps >= 30 && fps < 40) {
			param += "30_40";
		} else if (fps >= 20 && fps < 30) {
			param += "20_30";
		} else if (fps >= 10 && fps < 20){
			param += "10_20";
		} else {
			param += "0_10";
		}
		return param;
	}
}
