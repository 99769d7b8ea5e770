namespace SolvoMex.Modules.KanColle;

public partial class Window_ShipList
{
    private void BindUiEvent()
    {
        Loaded += (sender, e) => Window_ShipList_Load();
        Closing += Window_ShipList_Closing;
        PropertyChanged += Window_ShipList_PropertyChanged;
        TextBox_Filter?.TextChanged += TextBox_Filter_TextChanged;
    }
}
