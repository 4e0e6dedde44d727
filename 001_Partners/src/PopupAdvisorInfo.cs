/*
 * Popup showing one advisor's scrollable info widget. show takes the AdvisorBase from its
 * arguments, stores it and runs the base show. on_show_start then fills the widget from the stored
 * advisor.
 */
using UnityEngine;

public class PopupAdvisorInfo : PopupBase
{
	public AdvisorBase Advisor { get; private set; }
	[SerializeField] private WidgetScrollableAdvisor m_widget_advisor_info;

	public override void show(params System.Object[] args)
	{
		if(args.Length > 0) { invoke_show(GameHelperTycoon.get<AdvisorBase>(args), args); }
		else { /* Do nothing. Right now this is ONLY called from .invoke_show */ }
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		m_widget_advisor_info.populate(Advisor);
	}
	
	private void invoke_show(AdvisorBase advisor, params System.Object[] args)
	{
		Advisor = advisor;
		base.show(args);
	}
}
