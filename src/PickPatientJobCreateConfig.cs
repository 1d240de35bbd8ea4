/*
 * Editor helper for laying out a pick-up job. CreateNewJob builds a root with StartPos, PatientPos
 * and FinishPos children, and OnDrawGizmos draws markers at them while refreshing the string
 * fields with their current coordinates. A context-menu command copies those strings to the
 * clipboard as one formatted block.
 */
using UnityEngine;

public class PickPatientJobCreateConfig : MonoBehaviour
{
	//起始点
	public Transform StartPos;
	//病人位置
	public Transform PatientPos;
	//完成点
	public Transform FinishPos;

	public string StartIsVisbleStr;
	public string StartPositionStr;
	public string StartRotationStr;
	public string PatientPosStr;
	public string FinishPosStr;

	public bool StartPosIsVisble = true;

	public static PickPatientJobCreateConfig CreateNewJob()
	{
		GameObject go = new GameObject("PickPatientJobSetting");
		PickPatientJobCreateConfig result = go.AddComponent<PickPatientJobCreateConfig>();

		GameObject startPos = new GameObject("StartPos");

		result.StartPos = startPos.transform;
		result.StartPos.parent = result.transform;

		GameObject patient = new GameObject("PatientPos");
		result.PatientPos = patient.transform;
		result.PatientPos.parent = result.transform;


		GameObject finishPos = new GameObject("FinishPos");
		result.FinishPos = finishPos.transform;
		result.FinishPos.parent = result.transform;

		return result;
	}


	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(this.transform.position + new Vector3(0,4,0),"接送病人任务.png",true);
		// The strings update only while gizmos are drawn, so CopyInfoSetting copies whatever the
		// last scene-view repaint left.
		this.StartIsVisbleStr = this.StartPosIsVisble?  "1" : "0";
		// The start marker and its two strings are refreshed only when the start is flagged
		// visible; otherwise they keep their old values.
		if (this.StartPos && this.StartPosIsVisble)
		{
			Gizmos.color = new Color(179f / 255f,212f / 255f,101f / 255f,255f / 255f);
			Gizmos.DrawCube(this.StartPos.position, new Vector3(2, 2, 2));
			Gizmos.DrawIcon(this.StartPos.position,"开始点.png",true);
			this.StartPositionStr = FormatVector3ToString(this.StartPos.position);
			this.StartRotationStr = FormatVector3ToString(this.StartPos.eulerAngles);
		}

		if (this.PatientPos)
		{
			Gizmos.color = new Color(0f / 255f,183f / 255f,238f / 255f,255f / 255f);
			Gizmos.DrawSphere(this.PatientPos.position,5);
			Gizmos.DrawIcon(this.PatientPos.position,"病人点.png",true);
			this.PatientPosStr = FormatVector3ToString(this.PatientPos.position);
		}

		if (this.FinishPos)
		{
			Gizmos.color = new Color(34f / 255f,172f / 255f,52f / 255f,255f / 255f);
			Gizmos.DrawSphere(this.FinishPos.position,5);
			Gizmos.DrawIcon(this.FinishPos.position,"完成点.png",true);
			this.FinishPosStr = FormatVector3ToString(this.FinishPos.position);
		}
	}

	[ContextMenu("复制配置配置")]
	private void CopyInfoSetting()
	{
		// TextEditor's SelectAll and Copy are used to put the text on the system clipboard.
		TextEditor textEditor = new TextEditor();
		string allInfo = string.Format("起始点是否有效：{0}\n起始点位置:{1}\n起始点朝向:{2}\n病人点:{3}\n完成点:{4}",
				this.StartIsVisbleStr,this.StartPositionStr,this.StartRotationStr,this.PatientPosStr,this.FinishPosStr
			);
		textEditor.text = allInfo;

		textEditor.SelectAll();
		textEditor.Copy();

	}

	private string FormatVector3ToString(Vector3 v3)
	{
		// For example, (1.5, 0, -2) becomes "1.5|0|-2"; string.Format uses the current culture's
		// decimal separator.
		return string.Format("{0}|{1}|{2}",v3.x,v3.y,v3.z);
	}
}
