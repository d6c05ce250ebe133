/*
 * Reads a starting and an ending admission number and a branch code from the console, then splits
 * the starting number into a fixed prefix and a numeric serial. It drives a Chrome browser through
 * every serial in that range: for each generated number it submits the result form and waits for
 * the page to be replaced. It then splits the page text on spaces and takes the name, branch field
 * and two grade values from fixed word positions. Rows whose branch matches are printed and
 * written to a CSV file that every loop iteration shares.
 */
using OpenQA.Selenium;  
using OpenQA.Selenium.Chrome;  
using OpenQA.Selenium.Support.UI;
using System;
using System.IO;

namespace scraper
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("|||||||||||||||||||||||||||||  ISM RESULT SCRAPER   ||||||||||||||||||||||||||||");
            Console.WriteLine("                             From:- Alex Sample\n");
            Console.WriteLine("      GET ISM RESULTS BETWEEN ANY TWO ROLL NUMBERS AND THAT TOO BRANCH WISE \n\n");
            Console.WriteLine("This application uses google chrome.So it is a prerequisite that you should have it.");
            Console.WriteLine("Once the browser starts ,just sitback and enjoy the show. :)\n\n");
            //GETTING DETAILS:
            Console.WriteLine("Enter the STARTING admission number :-\n");
            string startNumber = Console.ReadLine();
            Console.WriteLine("\nEnter the ENDING admission number :-\n");
            string prefix;
            string endNumber = Console.ReadLine();
            using StreamWriter sw  = new StreamWriter("Results.csv");
            Console.WriteLine("\nEnter the branch CODE (in capital letters)");
            Console.WriteLine("Eg:- CSE (Computer Science); ELE (Electronics and Communication); MME (Mining Machinery)\n");
            int i;
            string branch = Console.ReadLine();
            string name,gpa,ogpa;
            int startSerial, endSerial,j,k;
            string str;
            //GENERATING ADMISSION NUMBERS
            if (startNumber[0] == '2')
            {
                // A number starting with '2' keeps its first six characters as the prefix and the
                // rest as the serial, so "2019JE0456" gives prefix "2019JE" and serial 456.
                prefix = "";
                for (j = 0; j < 6; j++)
                {
                    prefix += startNumber[j];
                }
                str = "";
                for (j = 6; j < startNumber.Length; j++)
                {
                    str += startNumber[j];
                }
                startSerial = int.Parse(str);
                str = "";
                // The end serial is read from the same positions as the start serial, so the
                // ending number must be at least as long as the starting one.
                for (j = 6; j < startNumber.Length; j++)
                {
                    str += endNumber[j];
                }
                endSerial = int.Parse(str);
            }
            else
            {
                // Other numbers keep four characters and append "00", so "12JE456" gives prefix
                // "12JE00" and serial 456, which is later padded to "12JE000456".
                prefix = "";
                for (j = 0; j < 4; j++)
                {
                    prefix += startNumber[j];
                }
                prefix += "00";
                str = "";
                for (j = 4; j < startNumber.Length; j++)
                {
                    str += startNumber[j];
                }
                startSerial = int.Parse(str);
                str = "";
                for (j = 4; j < startNumber.Length; j++)
                {
                    str += endNumber[j];
                }
                endSerial = int.Parse(str);
            }
            //Branches
            for (i = 0; i < startNumber.Length; i++)
            {
                // The first J or M found in the starting number adds BT or MT in front of the
                // branch code; if neither appears, the code is used as typed.
                if (startNumber[i] == 'J' || startNumber[i] == 'j')
                {
                    branch = "BT" + branch;
                    break;
                }
                if (startNumber[i] == 'M' || startNumber[i] == 'm')
                {
                    branch = "MT" + branch;
                    break;
                }
            }
            // A header row and two empty lines come before the data rows.
            sw.WriteLine("ADMISSION NUMBER,NAME,LAST SEMESTER GPA,OGPA ");
            sw.WriteLine(  );
            sw.WriteLine(  );
            //SELENIUM SCRAPER CODE
            // sw and driver are disposed also when an exception ends the run: the rows written so far are kept and the browser quits.
            using IWebDriver driver = new ChromeDriver();
            for (k= startSerial; k <= endSerial; k++)
            {
                // Pads the serial to four digits: 7 becomes "0007" and 45 becomes "0045", while
                // 1234 and longer serials are appended unchanged.
                if (k / 10 == 0)
                {
                    str = prefix +"000"+ k.ToString();
                }
                else if (k / 100 == 0)
                {
                    str = prefix +"00"+ k.ToString();
                }
                else if (k / 1000 == 0)
                {
                    str = prefix +"0"+ k.ToString();
                }
                else
                {
                    str = prefix + k.ToString();
                }
                // The form is loaded again for every number, so the field and button are found
                // again each time instead of being reused.
                driver.Navigate().GoToUrl("http://www.ismdhanbad.ac.in/result/admin/result.php");
                IWebElement admissionField = driver.FindElement(By.Id("appno"));
                IWebElement submitButton = driver.FindElement(By.Name("submit"));
                admissionField.Clear();
                admissionField.SendKeys(str);
                submitButton.Click();
                // Waits until the result page has replaced the form, that is until the clicked button is stale.
                // While the page is being replaced, the driver may also answer that the node has left the document; it then asks again.
                new WebDriverWait(driver, TimeSpan.FromSeconds(30)).Until(d =>
                {
                    try { _ = submitButton.TagName; return false; }
                    catch (StaleElementReferenceException) { return true; }
                    catch (UnknownErrorException) { return false; }
                });
                string pageText;
                pageText = driver.FindElement(By.TagName("body")).Text;
                string[] words = pageText.Split(' ');
                // A page with fewer than 70 space-separated words counts as having no result for
                // that number.
                if (words.Length < 70)
                {
                    Console.WriteLine("No Result Found");
                }
                else
                {
                    name = "";
                    // The name is gathered from word 30 until the first word of 18 or more
                    // characters; that word holds the last part of the name joined to 24 trailing
                    // characters, which are cut off.
                    for (j = 30; words[j].Length < 18;)
                    {
                        name += words[j++] + " ";
                    }
                    for (i = 0; i < words[j].Length - 24; i++)
                    {
                        name += words[j][i];
                    }
                    // Finds the first word "Indian", steps back two words, then keeps stepping
                    // back to the nearest word starting with a digit; that word is the OGPA and
                    // the word before it is the GPA.
                    for (i = 0; i < words.Length; i++)
                    {
                        if (words[i] == "Indian")
                            break;
                    }
                    i = i - 2;
                    while (!(words[i][0] >= '0' && words[i][0] <= '9'))
                    {
                        i--;
                    }
                    // The branch field sits five words before that digit word; its last nine
                    // characters are skipped, and one more is skipped when the character there is
                    // '1'.
                    int branchIndex = i - 5;
                    bool otherBranch = false;
                    int pos = words[branchIndex].Length - 9;
                    if (words[branchIndex][pos] == '1')
                        pos--;
                    // Compares the branch code with the page text from right to left; one mismatch
                    // drops the student.
                    for (j = branch.Length - 1; j >= 0; j--)
                    {
                        if (branch[j] != words[branchIndex][pos--])
                        {
                            otherBranch = true;
                            break;
                        }
                    }
                    if (!otherBranch)
                    {
                        gpa = words[i - 1];
                        ogpa = words[i];
                    
                        Console.WriteLine(name + " " + gpa + " " + ogpa);
                        // Each row holds the generated admission number, not the typed one, with a
                        // space around every comma.
                        sw.WriteLine("{0} , {1} , {2} , {3}", str, name, gpa, ogpa);
                    }
                }
            }
            // The using declarations dispose the driver and writer again when Main returns, so
            // these explicit calls only end them earlier.
            driver.Quit();
            sw.Close();
        }
    }
}
