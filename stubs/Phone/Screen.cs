using System.Collections.Generic;
using System.Linq;
using System.Text;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Chat;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Garlatix.Phone
{
    /// <summary>
    /// What the phone shows of a page, as text: the visible labels, entries, buttons, radio
    /// buttons, list rows, map pins and chat messages, in layout order.
    /// </summary>
    static class Screen
    {
        public static void Write(StringBuilder screen, Element element, string indent)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                        screen.AppendLine(indent + label.Text.Replace("\n", "\n" + indent));
                    return;
                case InputView input:
                    screen.AppendLine(indent + "[" + input.StyleId + "] " + InputText(input));
                    return;
                case Button button:
                    screen.AppendLine(indent + "<" + (string.IsNullOrEmpty(button.Text) ? (button.ImageSource as FileImageSource)?.File : button.Text) + ">");
                    return;
                case SfRadioButton radio:
                    screen.AppendLine(indent + (radio.IsChecked == true ? "(•) " : "( ) ") + radio.Text);
                    return;
                case ListView list:
                    WriteList(screen, list, indent);
                    return;
                case Map map:
                    screen.AppendLine(indent + "Mapa: " + map.Pins.Count + " pines");
                    for (int i = 0; i < map.Pins.Count; i++)
                        screen.AppendLine(indent + "  " + (i + 1) + ". " + map.Pins[i].Label + " — " + map.Pins[i].Address);
                    return;
                case SfChat chat:
                    screen.AppendLine(indent + "Chat:");
                    foreach (TextMessage message in (chat.Messages ?? new List<object>()).OfType<TextMessage>())
                        screen.AppendLine(indent + "  " + message.Author?.Name + ": " + message.Text);
                    break;
                case SfTextInputLayout layout:
                    if (layout.ShowHint && !string.IsNullOrEmpty(layout.Hint))
                        screen.AppendLine(indent + layout.Hint);
                    break;
            }
            foreach (Element child in Children(element))
                Write(screen, child, indent);
        }

        // The visible children in layout order: a grid's by row, then column.
        public static IEnumerable<Element> Children(Element element)
        {
            IEnumerable<Element> children = ((IElementController)element).LogicalChildren;
            if (element is Grid)
                children = children.OrderBy(child => Grid.GetRow(child)).ThenBy(child => Grid.GetColumn(child));
            return children.Where(child => !(child is VisualElement visual) || visual.IsVisible);
        }

        // The elements on screen below an element, itself included, in layout order.
        public static IEnumerable<Element> Descendants(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            if (element is ListView || element is Map)
                yield break;
            foreach (Element child in Children(element))
                foreach (Element descendant in Descendants(child))
                    yield return descendant;
        }

        // The texts of a row's labels, joined.
        public static string RowText(Cell cell)
        {
            var texts = cell is ViewCell viewCell && viewCell.View != null
                ? Descendants(viewCell.View).OfType<Label>().Select(label => label.Text).Where(text => !string.IsNullOrEmpty(text))
                : Enumerable.Empty<string>();
            return string.Join(" | ", texts);
        }

        static string InputText(InputView input)
        {
            string text = input is Entry entry ? entry.Text : ((Editor)input).Text;
            string placeholder = input is Entry entryp ? entryp.Placeholder : ((Editor)input).Placeholder;
            if (string.IsNullOrEmpty(text))
                return string.IsNullOrEmpty(placeholder) ? "\"\"" : "\"\" (" + placeholder + ")";
            if (input is Entry password && password.IsPassword)
                return "\"" + new string('•', text.Length) + "\"";
            return "\"" + text + "\"";
        }

        static void WriteList(StringBuilder screen, ListView list, string indent)
        {
            var rows = list.TemplatedItems;
            if (!list.IsGroupingEnabled)
            {
                screen.AppendLine(indent + "Lista " + list.StyleId + ":" + (rows.Count == 0 ? " vacía" : ""));
                for (int i = 0; i < rows.Count; i++)
                    screen.AppendLine(indent + "  " + (i + 1) + ". " + RowText(rows[i]));
                return;
            }
            for (int g = 0; g < rows.Count; g++)
            {
                var group = Group(list, g);
                screen.AppendLine(indent + RowText(group.HeaderContent) + " " + HeaderIcon(group.HeaderContent));
                for (int i = 0; i < group.Count; i++)
                    screen.AppendLine(indent + "  - " + RowText(group[i]));
            }
        }

        public static ITemplatedItemsList<Cell> Group(ListView list, int index)
        {
            return ((ITemplatedItemsList<Cell>)list.TemplatedItems).GetGroup(index);
        }

        static string HeaderIcon(Cell header)
        {
            var button = Descendants(((ViewCell)header).View).OfType<Button>().FirstOrDefault();
            return button?.ImageSource is FileImageSource icon ? "<" + icon.File + ">" : "";
        }
    }
}
