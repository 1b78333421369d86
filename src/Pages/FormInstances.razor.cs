/*
 * Hosts the form instance list for authenticated users. It renders FormInstanceList when the base
 * class allows rendering in the current scope, and otherwise redirects to the index page.
 */
using Velranex.Core.Models.Language;
using Velranex.Core.Models.UI;
using Velranex.Core.Views.Components.Base;
using Velranex.Core.Views.Layouts;
using Velranex.Form.Models.Language;
using Velranex.Form.Models.UI;
using Velranex.Form.Views.Components.Instance;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace Velranex.Form.Views.Pages
{
	
	[Route("/forminstances")]
	[Authorize]
	[Layout(typeof(AuthorizedLayout))]
	public class FormInstances : UiElement
	{
		[Inject]
		private NavigationManager navigationManager { get; set; }

		protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
		{
			if (RenderInCurrentScope)
			{
				__builder.OpenComponent<FormInstanceList>(0);
				__builder.CloseComponent();
			}
			else
			{
				navigationManager.NavigateTo("./index");
			}
		}

		/// <summary>
		/// UI settings come from the FormInstances entry of the form settings model, or null when
		/// that model is absent.
		/// </summary>
		public override Func<IReadOnlyDictionary<string, UiSettingsModel>, object> UiSettingsSelector => CreateUiSettingsSelector<FormUiSettingsModel>(x => x?.FormInstances);
	}
}
