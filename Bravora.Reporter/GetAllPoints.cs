/*
 * Turns a session's recorded samples into chart points for compression and for ventilation. Both
 * methods flatten every cycle's actions' data into points whose x is milliseconds since the
 * session start. They then copy those points into a result list, inserting evenly spaced points
 * wherever two neighbours differ by more than 10 in y, so a steep jump is drawn as a ramp.
 * Compression values are negated and bridged with two points. Ventilation values keep their sign
 * and are bridged with four, but only across gaps of at least 1000 ms.
 */
using Bravora.Domain;
using Bravora.Domain.Session;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bravora.Reporter
{
    class GetAllPoints
    {
        public List<Point> GetAllCompression(CprSession session)
        {
            List<Point> rawPoints = new List<Point>();
            List<Point> finalPoints = new List<Point>();

            foreach (var cycle in session.Cycles)
            {
                foreach (var action in cycle.CprActions)
                {
                    // The int cast truncates x to whole milliseconds. y is negated, so larger
                    // compression values plot lower. Throws if a sample time or StartTime has no
                    // value.
                    var result = action.Data.Select(data => new Point { x = (int)(data.DateTime - session.StartTime).Value.TotalMilliseconds, y = data.Compression * -1 });
                    rawPoints.AddRange(result);
                }
            }

            // counter always equals finalPoints.Count at the top of each pass. Because it is
            // advanced only after the inserts, finalPoints[counter - 1] keeps pointing at the
            // previous real point while both intermediate points are computed.
            int counter = 0;
            foreach (var point in rawPoints)
            {

                if (finalPoints.Count == 0)
                {
                    finalPoints.Add(point);
                    counter++;
                }

                else
                {
                    int difference = point.y - finalPoints[counter - 1].y;

                    // On a rise the difference is made negative and then subtracted below, so both
                    // branches step from the previous y toward the new one. Example: previous (0,
                    // -35) and new (300, -5) give a difference of 30, which becomes -30 and
                    // inserts (100, -25) and (200, -15).
                    if (point.y > finalPoints[counter - 1].y)
                    {
                        difference *= -1;
                    }

                    // Jumps of exactly 10 or less get no inserts.
                    if (difference > 10 || difference < -10)
                    {
                        int differenceX = point.x - finalPoints[counter - 1].x;

                        if (point.y > finalPoints[counter - 1].y)
                        {
                            // Integer division: with differenceX = 100 the inserts sit at +33 and
                            // +66, not exact thirds.
                            finalPoints.Add(new Point() { x = finalPoints[counter - 1].x + differenceX / 3, y = finalPoints[counter - 1].y - difference / 3 });
                            finalPoints.Add(new Point() { x = finalPoints[counter - 1].x + (differenceX / 3) * 2, y = finalPoints[counter - 1].y - (difference / 3) * 2 });
                        }

                        else
                        {
                            finalPoints.Add(new Point() { x = finalPoints[counter - 1].x + differenceX / 3, y = finalPoints[counter - 1].y + difference / 3 });
                            finalPoints.Add(new Point() { x = finalPoints[counter - 1].x + (differenceX / 3) * 2, y = finalPoints[counter - 1].y + (difference / 3) * 2 });
                        }

                        counter += 2;
                    }

                    finalPoints.Add(point);
                    counter++;
                }


            }

            return finalPoints;
        }

        public List<Point> GetAllVentilation(CprSession session)
        {
            List<Point> rawPoints = new List<Point>();
            List<Point> finalPoints = new List<Point>();

            foreach (var cycle in session.Cycles)
            {
                foreach (var action in cycle.CprActions)
                {
                    // Ventilation keeps its sign, unlike compression.
                    var result = action.Data.Select(data => new Point { x = (int)(data.DateTime - session.StartTime).Value.TotalMilliseconds, y = data.Ventilation });
                    rawPoints.AddRange(result);
                }
            }

            int counter = 0;
            foreach (var point in rawPoints)
            {

                if (finalPoints.Count == 0)
                {
                    finalPoints.Add(point);
                    counter++;
                }

                else
                {
                    int difference = point.y - finalPoints[counter - 1].y;


                    if (difference > 10 || difference < -10)
                    {
                        int differenceX = point.x - finalPoints[counter - 1].x;

                        // Jumps spread over less than one second are kept as a sharp step without
                        // inserts.
                        if (differenceX < 1000)
                        {
                            finalPoints.Add(point);
                            counter++;
                            continue;
                        }

                        // On a fall, the four points are added in ascending x order too (1/5
                        // first), so the line falls smoothly.
                        if (point.y < finalPoints[counter - 1].y)
                        {
                            finalPoints.Add(new Point() { x = finalPoints[counter - 1].x + differenceX / 5, y = finalPoints[counter - 1].y + difference / 5 });
                            finalPoints.Add(new Point() { x = finalPoints[counter - 1].x + (differenceX / 5) * 2, y = finalPoints[counter - 1].y + (difference / 5) * 2 });
                            finalPoints.Add(new Point() { x = finalPoints[counter - 1].x + (differenceX / 5) * 3, y = finalPoints[counter - 1].y + (difference / 5) * 3 });
                            finalPoints.Add(new Point() { x = finalPoints[counter - 1].x + (differenceX / 5) * 4, y = finalPoints[counter - 1].y + (difference / 5) * 4 });
                        }

                        else
                        {
                            finalPoints.Add(new Point() { x = finalPoints[counter - 1].x + differenceX / 5, y = finalPoints[counter - 1].y + difference / 5 });
                            finalPoints.Add(new Point() { x = finalPoints[counter - 1].x + (differenceX / 5) * 2, y = finalPoints[counter - 1].y + (difference / 5) * 2 });
                            finalPoints.Add(new Point() { x = finalPoints[counter - 1].x + (differenceX / 5) * 3, y = finalPoints[counter - 1].y + (difference / 5) * 3 });
                            finalPoints.Add(new Point() { x = finalPoints[counter - 1].x + (differenceX / 5) * 4, y = finalPoints[counter - 1].y + (difference / 5) * 4 });
                        }

                        // Example: previous (0, 0) and new (2000, 50) give a difference of 50 and
                        // insert (400, 10), (800, 20), (1200, 30), (1600, 40) before the new
                        // point. With a difference of 12, integer division gives steps of 2, so
                        // the last insert reaches only 8.
                        counter += 4;
                    }

                    finalPoints.Add(point);
                    counter++;
                }


            }

            return finalPoints;
        }
    }
}
