/*
 * Builds menu models from enum values. MenuInfo keys MenuCategory objects by classification enum,
 * and each category holds MenuItems whose caption, image key and tooltip key come from the item
 * enum's name. An item's command invokes every action it was given; MenuInfo supplies one that
 * closes the menu, followed by the caller's handler. The file also wraps print queues as MPrinter
 * and builds an MPrinters list that preselects the default printer, or else the first, or none.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SyneRia.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;

namespace BrareTraService.Component {
  // ------------------------------------------------
  /// <summary>メニューのカテゴリ</summary>
  public class MenuCategory {
    public string Caption { get; set; }

    public IEnumerable<MenuItem> Items {
      get { return this._menuItems; }
    }

    /// <summary>アイテム所属あるかどうか</summary>
    public bool ContainsItem => this._menuItems.Any();

    // ------------------------------------------------
    #region private field

    private List<MenuItem> _menuItems = new List<MenuItem>();

    #endregion
    // ------------------------------------------------
    #region constructor

    public MenuCategory(Enum toolBarItem, Enum itemClassify, IEnumerable<Enum> itemTypes, IEnumerable<Action<MenuItem>> onClickedAcions) {
      this.Caption = itemClassify.ToString();
      // Replaces the initial empty list. Every item gets the same toolbar enum and the same click
      // actions.
      this._menuItems = itemTypes.Select(s => new MenuItem(toolBarItem, s, onClickedAcions)).ToList();
    }

    #endregion
  }

  // ------------------------------------------------
  /// <summary>メニュー</summary>
  public class MenuInfo : ObservableObject {

    #region constructor

    public MenuInfo(Enum toolBarItem, IEnumerable<Enum> classify, Dictionary<Enum, IEnumerable<Enum>> items,
      Action<MenuItem> onClickedAcion, Func<string> informationGetter, bool isEnabledInformation) {
      // The field is already false here, so Set raises no change notification.
      this.IsOpen = false;

      // List order is invocation order: the menu closes first, then the caller's handler runs.
      var actions = new List<Action<MenuItem>>() {
        e => this.IsOpen = false,
        onClickedAcion
      };

      // Each classification must have an entry in items, or the lookup throws
      // KeyNotFoundException. Duplicate classifications make ToDictionary throw.
      this._menuCategories = classify.ToDictionary(c => c, c => new MenuCategory(toolBarItem, c, items[c], actions));

      this.InformationGetter = informationGetter;
      this.IsEnabledInformation = isEnabledInformation;
    }

    #endregion

    #region IsOpen

    private bool _isOpen;

    public bool IsOpen {
      get {
        return this._isOpen;
      }

      set {
        this.Set(ref this._isOpen, value);
      }
    }

    #endregion

    #region Categories

    private Dictionary<Enum, MenuCategory> _menuCategories;

    public IEnumerable<MenuCategory> Categories {
      get { return this._menuCategories.Values; }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a category that was not passed to the constructor.
    /// </summary>
    public MenuCategory this[Enum category] {
      get { return this._menuCategories[category]; }
    }

    #endregion

    #region About Information

    /// <summary>
    /// The getter runs on every read, so UpdateInfomationMessage only has to raise the change for
    /// bindings to fetch fresh text.
    /// </summary>
    public string Information => InformationGetter();

    public Func<string> InformationGetter { get; }

    public bool IsEnabledInformation { get; }

    /// <summary> "情報"　メッセージを更新する</summary>
    public void UpdateInfomationMessage() {
      this.RaisePropertyChanged("Information");
    }
    #endregion

  }

  // ------------------------------------------------
  /// <summary>メニューのアイテム</summary>
  public class MenuItem {

    #region Clicked Event

    private event Action<MenuItem> ClickedEvent;

    private RelayCommand _clickMenu;

    #endregion

    public string Caption { get; private set; }

    public string Image { get; private set; }

    public string TooltipCaption { get; private set; }

    public Enum ItemType { get; private set; }

    public Enum ToolBarItem { get; private set; }

    public MenuItem(Enum toolBarItem, Enum itemType, IEnumerable<Action<MenuItem>> onClickedAcions) {
      this.Caption = itemType.ToString();
      this.Image = itemType.ToString();
      this.TooltipCaption = $@"Tooltip_{itemType.ToString()}";
      this.ItemType = itemType;
      this.ToolBarItem = toolBarItem;

      // Actions are added to the event in sequence order, and a multicast delegate invokes them in
      // that same order.
      onClickedAcions.ForEach(e => this.ClickedEvent += e);
    }

    public RelayCommand ClickMenuCommand {
      // Created on first access and reused. Executing it invokes ClickedEvent with this item.
      get { return ( this._clickMenu ?? ( this._clickMenu = new RelayCommand(() => ClickedEvent(this) ) ) ); }
    }

  }

  // ------------------------------------------------
  /// <summary>プリンタ</summary>
  public class MPrinter {

    /// <summary>
    /// Null for printers built with the name-only constructor, so the implicit conversion below
    /// also yields null for them.
    /// </summary>
    public readonly PrintQueue PrintQueue;

    /// <summary>デフォルトのプリンタかどうか</summary>
    public bool IsDefault { get; }

    /// <summary>プリンターのネーム</summary>
    public string Name { get; }

    public static implicit operator PrintQueue(MPrinter self) => self.PrintQueue;

    /// <summary>コンストラクタ</summary>
    /// <param name="name">プリンターのネーム</param>
    public MPrinter(string name) {
      this.Name = name;
    }

    /// <summary>コンストラクタ</summary>
    public MPrinter(PrintQueue printQueue, bool isDefault) {
      this.PrintQueue = printQueue;
      this.IsDefault = isDefault;
      this.Name = printQueue.FullName;
    }
  }

  // ------------------------------------------------
  /// <summary>プリンタ情報</summary>
  public class MPrinters {

    public IEnumerable<MPrinter> List { get; private set; }

    public MPrinter Selected { get; set; }   // プリンタコンボボックスで選択中のプリンタ

    /// <summary>コンストラクタ</summary>
    public MPrinters() {
      string defaultPrinterName;
      using (var server = new LocalPrintServer()) {
        try {
          // A missing default queue, or a PrintServerException, leaves an empty default name, so
          // no queue is marked default. Any other exception propagates.
          defaultPrinterName = server.DefaultPrintQueue?.FullName ?? string.Empty;
        } catch (Exception e) {
          if( e is PrintServerException ) {
            defaultPrinterName = string.Empty;
          } else {
            throw;
          }
        }
      }

      using ( var ps = new PrintServer() ) {
        // Queues are listed in reverse of the server's order. The default is found by matching
        // full names.
        this.List = ps.GetPrintQueues().Reverse().Select(p => new MPrinter(p, p.FullName == defaultPrinterName)).ToArray();
      }

      if( this.List.Any( p => p.IsDefault ) ) {
        // Single requires exactly one match; two queues sharing the default's full name would
        // throw InvalidOperationException.
        this.Selected = this.List.Single( p => p.IsDefault );
      } else {
        if( this.List.Any() ) {
          this.Selected = this.List.First();
        } else {
          this.Selected = null;
        }
      }
    }

  }

}
