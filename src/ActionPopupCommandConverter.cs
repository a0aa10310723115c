/*
 * Turns a list view model and a command-slot string from the binding parameter into a command for
 * the action popup. It reads the one selected search result and sorts it by asset type. It then
 * picks a command depending on whether the result came from the local search provider. Local
 * results use slot "1" (open or apply fill), "2" (shell properties) and "3" (delete); other
 * results use only slot "1". Every other combination yields null.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Connect
{
	public class ActionPopupCommandConverter : System.Windows.Data.IValueConverter
	{
		#region IValueConverter Members

		public object Convert(
			object value,
			Type targetType,
			object parameter,
			CultureInfo culture )
		{
			// A null value passes the cast and returns null below; a non-null value must implement
			// IItemListViewModel1 for this cast.
			IItemListViewModel1 listVM = (IItemListViewModel1)value;
			// The open commands need the full list interface; without it their slots get null.
			IItemListViewModel fullVM = value as IItemListViewModel;
			if(listVM == null || listVM.SelectedItems.Count != 1)
				return null;

			Providers.ISearchResultViewModel searchResultVM = listVM.SelectedItems[0];
			string strCommand = (string)parameter;
			// Reference comparison with the shared local provider chooses which branch of commands
			// applies.
			bool bIsLocal = searchResultVM.Provider == Providers.SearchProviders.Instance.LocalSearchProvider;
			bool bIsCPT = searchResultVM.Model.AssetType == Providers.AssetType.CPT;
			bool bIsWorkspace = searchResultVM.Model.AssetType == Providers.AssetType.Workspace ||
				searchResultVM.Model.AssetType == Providers.AssetType.GIF;
			bool bIsFontPack = searchResultVM.Model.AssetType == Providers.AssetType.Fonts;
			bool bIsPrintable = searchResultVM.Model.AssetType == Providers.AssetType.Drawing ||
				searchResultVM.Model.AssetType == Providers.AssetType.Presentation ||
				searchResultVM.Model.AssetType == Providers.AssetType.Photo;
			bool bIsFillable = searchResultVM.Model.AssetType == Providers.AssetType.Texture ||
				searchResultVM.Model.AssetType == Providers.AssetType.WebTexture;

			if(bIsLocal)
			{
				if(strCommand == "1")
				{
					// A local font pack is opened here, while InstallFontCmd is offered only for
					// font packs from other providers.
					if((bIsCPT || bIsWorkspace || bIsFontPack) && fullVM != null)
						return new OpenCmd(fullVM);
					
					if(bIsPrintable || bIsFillable)
						return new ApplyFillToSelectionCmd(listVM);
				}
				else if(strCommand == "2")
				{
					IItemListViewModel2 listVM2 = value as IItemListViewModel2;
					if (listVM2 != null)
					{
						return new ShellPropertiesCmd(listVM2);
					}
				}
				else if(strCommand == "3")
				{
					return new DeleteItemCmd(listVM);
				}
			}
			else
			{
				if(strCommand == "1")
				{
					if(bIsCPT && fullVM != null)
						return new OpenInDrawCmd(fullVM);
					if (bIsWorkspace && fullVM != null)
						return new OpenInPaintCmd(fullVM);
					if (bIsPrintable || bIsFillable)
						return new ApplyFillToSelectionCmd(listVM);
					if(bIsFontPack)
						return new InstallFontCmd(listVM);
				}
			}

			return null;
		}

		public object ConvertBack(
			object value,
			Type targetType,
			object parameter,
			CultureInfo culture )
		{
				// Conversion runs one way only; a binding that writes back gets
				// NotSupportedException.
				throw new NotSupportedException();
		}

		#endregion
	}
}
